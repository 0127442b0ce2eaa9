using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using NGScannerCommunication;
using NGSolutionGlobals;

namespace NGApplicationManager
{
    /// <summary>
    /// The program's one manager: the scanner driver, the settings, the scanner plug-ins and the
    /// files the views read and write.
    /// </summary>
    public class ApplicationManager
    {
        private const string PlugInFolderNode = "/appconfig/settings/file/plugins/location";
        private const string WorkFolderNode = "/appconfig/settings/file/work/location";
        private const string ConfigurationExtensionNode = "/appconfig/settings/file/configuration/extension";

        private static readonly string[] ImageExtensions = { "bmp", "gif", "jpg", "jpeg", "png", "tif", "tiff" };
        private static readonly object managerLock = new object();
        private static ApplicationManager manager;

        /// <summary>The scanner the data view holds; null when it holds none.</summary>
        private RSMScanner dataViewScanner;
        /// <summary>The scanner whose DOM GetScanner(RSMScanner) made last.</summary>
        private RSMScanner domScanner;
        /// <summary>Scanners a state command is under way to, once per command.</summary>
        private readonly List<RSMScanner> commandScanners = new List<RSMScanner>();

        private ApplicationManager()
        {
            Resources = new ApplicationResources(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.xml"));
            RSMControl = new RSMControl();
        }

        /// <summary>The program's one manager, created at the first call.</summary>
        public static ApplicationManager GetManager()
        {
            lock (managerLock)
            {
                if (manager == null)
                    manager = new ApplicationManager();
                return manager;
            }
        }

        /// <summary>The main window, owner of every dialog.</summary>
        public object MainWindowObject { get; set; }

        /// <summary>The scanner driver.</summary>
        public RSMControl RSMControl { get; private set; }

        /// <summary>The settings file.</summary>
        public ApplicationResources Resources { get; private set; }

        /// <summary>Whether a DSL tab is open; this program has none, so false unless set.</summary>
        public bool IsDSLTabOpen { get; set; }

        /// <summary>
        /// True when the data view holds the scanner or a command to it is under way.
        /// </summary>
        public bool IsScannerBusy(string model, string serial)
        {
            lock (commandScanners)
            {
                if (commandScanners.Any(s => s.Model == model && s.SerialNumber == serial))
                    return true;
            }
            RSMScanner held = dataViewScanner;
            return held != null && held.Model == model && held.SerialNumber == serial;
        }

        /// <summary>Sets the name of the configuration the scanner holds.</summary>
        public void SetConfigName(string configName, RSMScanner scanner)
        {
            scanner.ConfigName = configName;
        }

        /// <summary>The data view opens the scanner: the driver sends its data to the view.</summary>
        public void SetDataViewSelectedScanner(ScannerEx scanner)
        {
            dataViewScanner = scanner.Scanner;
            RSMControl.DataViewSelectedScanner = scanner.Scanner;
        }

        /// <summary>The data view lets the scanner go.</summary>
        public void ReleaseDataViewScanner()
        {
            dataViewScanner = null;
            RSMControl.DataViewSelectedScanner = null;
        }

        /// <summary>
        /// Sends a state (beep, sound, LEDs, ready, error, incompatible) to the scanner after the
        /// delay, off the calling thread.
        /// </summary>
        public void SetRSMScannerStateAsync(RSMScanner scanner, GlobalEnumerations.RSMScannerStates state, int delayMs = 0)
        {
            lock (commandScanners)
            {
                commandScanners.Add(scanner);
            }
            ThreadPool.QueueUserWorkItem(unused =>
            {
                try
                {
                    Thread.Sleep(delayMs);
                    RSMControl.SetScannerState(scanner, state);
                }
                finally
                {
                    lock (commandScanners)
                    {
                        commandScanners.Remove(scanner);
                    }
                }
            });
        }

        /// <summary>
        /// True when the scanner's plug-in file marks it as a Bluetooth scanner (bluetooth="true").
        /// </summary>
        public bool IsBluetoothScanner(RSMScanner scanner)
        {
            ScannerPlugInVersion plugIn = scanner.PlugIn.Type != GlobalEnumerations.NGPluginTypes.PluginNONE ? scanner.PlugIn : scanner.LatestPlugIn;
            XmlDocument document;
            GlobalEnumerations.ScannerObjectStates state = LoadPlugIn(plugIn, out document);
            return state == GlobalEnumerations.ScannerObjectStates.Loaded && document.DocumentElement.GetAttribute("bluetooth") == "true";
        }

        /// <summary>
        /// A deep copy of the DOM; each parameter is one object in the groups and the dictionary
        /// of the copy, as in the original. False when there is nothing to copy.
        /// </summary>
        public bool CloneScanner(Scanner source, out Scanner copy)
        {
            copy = null;
            if (source == null)
                return false;

            Scanner clone = new Scanner
            {
                Model = source.Model,
                IsRSM2 = source.IsRSM2,
                ConfigName = source.ConfigName,
                ConfigFileName = source.ConfigFileName,
                State = source.State
            };
            clone.SupportedCommunicationModes.AddRange(source.SupportedCommunicationModes);
            Dictionary<Parameter, Parameter> copies = new Dictionary<Parameter, Parameter>();
            foreach (DOMItem item in source.ScannerParameters)
                clone.ScannerParameters.Add(CloneItem(item, copies));
            foreach (KeyValuePair<string, Parameter> pair in source.RawParameterDictionary)
                clone.RawParameterDictionary.Add(pair.Key, CloneParameter(pair.Value, copies));
            copy = clone;
            return true;
        }

        /// <summary>INCOMPATIBLE when the configuration is for another model than the scanner's.</summary>
        public GlobalEnumerations.ConfigurationCompatibilities RSMScannerCompatibility(RSMScanner scanner, Scanner configuration)
        {
            return configuration.Model == scanner.Model ? GlobalEnumerations.ConfigurationCompatibilities.COMPATIBLE
                : GlobalEnumerations.ConfigurationCompatibilities.INCOMPATIBLE;
        }

        /// <summary>The DOM the plug-in file describes; null when it can't be read.</summary>
        public Scanner GetScanner(ScannerPlugInVersion plugIn)
        {
            Scanner scanner;
            ReadPlugIn(plugIn, out scanner);
            return scanner;
        }

        /// <summary>
        /// The DOM of a connected scanner from its plug-in. State tells what went wrong: no plug-in
        /// file, a file that can't be read, an incomplete one, or one for another model.
        /// </summary>
        public Scanner GetScanner(RSMScanner rsmScanner)
        {
            Scanner scanner;
            domScanner = rsmScanner;
            GlobalEnumerations.ScannerObjectStates state = ReadPlugIn(rsmScanner.PlugIn, out scanner);
            if (scanner == null)
                scanner = new Scanner();
            else if (scanner.Model != rsmScanner.Model)
                state = GlobalEnumerations.ScannerObjectStates.ErrorScannerConfigurationError;
            scanner.State = state;
            scanner.ConfigName = rsmScanner.ConfigName;
            return scanner;
        }

        /// <summary>
        /// Takes into the DOM's imaging parameters the values that the scanner it was made for holds.
        /// </summary>
        public void GetImageSettingsOnly(Scanner scanner)
        {
            Dictionary<string, string> values = RSMControl.GetParameterValues(domScanner);
            string value;
            foreach (Parameter parameter in ImagingParameters(scanner))
            {
                if (values.TryGetValue(parameter.ID, out value))
                    parameter.SetCurrentValue(value);
            }
        }

        /// <summary>Deletes a saved image file.</summary>
        public GlobalEnumerations.IOReturnCodes DeleteImageFile(string path)
        {
            try
            {
                if (!File.Exists(path))
                    return GlobalEnumerations.IOReturnCodes.IPATH_NOT_FOUND;
                File.Delete(path);
                return GlobalEnumerations.IOReturnCodes.ISUCCESS;
            }
            catch (Exception e)
            {
                return IOCode(e);
            }
        }

        /// <summary>
        /// Writes a captured image: its raw bytes as they are when the file's extension is that of
        /// their type, re-encoded to the extension's format otherwise.
        /// </summary>
        public GlobalEnumerations.IOReturnCodes SaveImageToPC(string path, object rawImage, bool overwrite, GlobalEnumerations.ImageTypes imageType)
        {
            string extension;
            string folder;
            try
            {
                string fullPath = Path.GetFullPath(path);
                extension = Path.GetExtension(fullPath).TrimStart('.').ToLowerInvariant();
                folder = Path.GetDirectoryName(fullPath);
            }
            catch (Exception e)
            {
                return IOCode(e);
            }

            if (extension.Length == 0)
                return GlobalEnumerations.IOReturnCodes.WARNING_FILE_MISSING_EXTENTION;
            if (!ImageExtensions.Contains(extension))
                return GlobalEnumerations.IOReturnCodes.WARNING_FILE_UNKNOWN_EXTENTION;
            if (!Directory.Exists(folder))
                return GlobalEnumerations.IOReturnCodes.IPATH_NOT_FOUND;
            if (!overwrite && File.Exists(path))
                return GlobalEnumerations.IOReturnCodes.FILE_ALREADY_EXISTS;

            byte[] image = rawImage as byte[];
            if (image == null)
                return GlobalEnumerations.IOReturnCodes.IFAILURE;
            if (!IsExtensionOf(imageType, extension))
            {
                try
                {
                    image = ImageFileEncoder.Reencode(image, extension);
                }
                catch (Exception)
                {
                    return GlobalEnumerations.IOReturnCodes.IFAILURE;
                }
            }

            try
            {
                File.WriteAllBytes(path, image);
                return GlobalEnumerations.IOReturnCodes.ISUCCESS;
            }
            catch (Exception e)
            {
                return IOCode(e);
            }
        }

        /// <summary>
        /// Writes the configuration file with the DOM's model, name and every parameter's value;
        /// on success the DOM's ConfigFileName becomes the file's name.
        /// </summary>
        public GlobalEnumerations.IOReturnCodes SaveScannerConfiguration(Scanner scanner, string path)
        {
            GlobalEnumerations.IOReturnCodes code = WriteConfiguration(path, scanner, scanner.RawParameterDictionary.Values);
            if (code == GlobalEnumerations.IOReturnCodes.ISUCCESS)
                scanner.ConfigFileName = Path.GetFileName(path);
            return code;
        }

        /// <summary>
        /// Writes the imaging values to a configuration file in the work folder under the temp
        /// folder; its path, or null when it can't be written.
        /// </summary>
        public string SaveScannerConfigurationImageSettings(Scanner scanner)
        {
            string path;
            try
            {
                string folder = Path.Combine(Path.GetTempPath(), Resources.GetSettingNode(WorkFolderNode));
                Directory.CreateDirectory(folder);
                path = Path.Combine(folder, "ImageSettings" + Resources.GetSettingNode(ConfigurationExtensionNode));
            }
            catch (Exception)
            {
                return null;
            }
            return WriteConfiguration(path, scanner, ImagingParameters(scanner)) == GlobalEnumerations.IOReturnCodes.ISUCCESS ? path : null;
        }

        /// <summary>
        /// Reads a plug-in file into a DOM: Loaded, or the error state with a null DOM.
        /// </summary>
        private GlobalEnumerations.ScannerObjectStates ReadPlugIn(ScannerPlugInVersion plugIn, out Scanner scanner)
        {
            scanner = null;
            XmlDocument document;
            GlobalEnumerations.ScannerObjectStates state = LoadPlugIn(plugIn, out document);
            if (state != GlobalEnumerations.ScannerObjectStates.Loaded)
                return state;

            XmlElement root = document.DocumentElement;
            Scanner dom = new Scanner { Model = root.GetAttribute("model"), IsRSM2 = root.GetAttribute("isRSM2") == "true" };
            if (root.Name != "plugin" || dom.Model.Length == 0)
                return GlobalEnumerations.ScannerObjectStates.ErrorCONFIGIncompleteConfiguration;
            foreach (XmlElement element in root.ChildNodes.OfType<XmlElement>())
            {
                if (element.Name == "mode")
                {
                    GlobalEnumerations.ScannerCommunicationMode mode;
                    if (!Enum.TryParse(element.InnerText, out mode))
                        return GlobalEnumerations.ScannerObjectStates.ErrorCONFIGIncompleteConfiguration;
                    dom.SupportedCommunicationModes.Add(mode);
                }
                else if (element.Name == "group")
                {
                    DOMItem item = ReadItem(element, dom);
                    if (item == null)
                        return GlobalEnumerations.ScannerObjectStates.ErrorCONFIGIncompleteConfiguration;
                    dom.ScannerParameters.Add(item);
                }
            }
            scanner = dom;
            return GlobalEnumerations.ScannerObjectStates.Loaded;
        }

        /// <summary>
        /// Loads the plug-in file as XML: Loaded, ErrorConfPluginNotFound or ErrorCONFIGReadError.
        /// </summary>
        private GlobalEnumerations.ScannerObjectStates LoadPlugIn(ScannerPlugInVersion plugIn, out XmlDocument document)
        {
            document = null;
            if (plugIn == null || plugIn.Type == GlobalEnumerations.NGPluginTypes.PluginNONE || string.IsNullOrEmpty(plugIn.FileName))
                return GlobalEnumerations.ScannerObjectStates.ErrorConfPluginNotFound;
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Resources.GetSettingNode(PlugInFolderNode), plugIn.FileName);
            if (!File.Exists(path))
                return GlobalEnumerations.ScannerObjectStates.ErrorConfPluginNotFound;
            try
            {
                XmlDocument loaded = new XmlDocument();
                loaded.Load(path);
                document = loaded;
                return GlobalEnumerations.ScannerObjectStates.Loaded;
            }
            catch (Exception)
            {
                return GlobalEnumerations.ScannerObjectStates.ErrorCONFIGReadError;
            }
        }

        /// <summary>
        /// A group (with its groups and parameters) or a parameter of a plug-in file; each
        /// parameter also goes into the DOM's dictionary. Null when an id or a name is missing.
        /// </summary>
        private static DOMItem ReadItem(XmlElement element, Scanner dom)
        {
            if (element.Name == "parameter")
            {
                Parameter parameter = new Parameter
                {
                    ID = element.GetAttribute("id"),
                    Name = element.GetAttribute("name"),
                    DefaultValue = element.GetAttribute("default")
                };
                if (parameter.ID.Length == 0)
                    return null;
                parameter.CurrentValue = parameter.DefaultValue;
                foreach (XmlElement value in element.SelectNodes("value"))
                    parameter.Values.Add(value.InnerText);
                dom.RawParameterDictionary[parameter.ID] = parameter;
                return new DOMItem { Item = parameter };
            }

            ParameterGroup group = new ParameterGroup { Name = element.GetAttribute("name"), UIType = element.GetAttribute("uitype") };
            if (group.Name.Length == 0)
                return null;
            foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "group" || e.Name == "parameter"))
            {
                DOMItem item = ReadItem(child, dom);
                if (item == null)
                    return null;
                group.Items.Add(item);
            }
            return new DOMItem { Item = group };
        }

        private static DOMItem CloneItem(DOMItem item, Dictionary<Parameter, Parameter> copies)
        {
            ParameterGroup group = item.Item as ParameterGroup;
            if (group == null)
                return new DOMItem { Item = CloneParameter((Parameter)item.Item, copies) };

            ParameterGroup groupCopy = new ParameterGroup { Name = group.Name, UIType = group.UIType };
            foreach (DOMItem child in group.Items)
                groupCopy.Items.Add(CloneItem(child, copies));
            return new DOMItem { Item = groupCopy };
        }

        /// <summary>The copy of a parameter, made once however often it is reached.</summary>
        private static Parameter CloneParameter(Parameter parameter, Dictionary<Parameter, Parameter> copies)
        {
            Parameter copy;
            if (!copies.TryGetValue(parameter, out copy))
            {
                copy = new Parameter
                {
                    ID = parameter.ID,
                    Name = parameter.Name,
                    DefaultValue = parameter.DefaultValue,
                    CurrentValue = parameter.CurrentValue
                };
                copy.Values.AddRange(parameter.Values);
                copies.Add(parameter, copy);
            }
            return copy;
        }

        /// <summary>The parameters of the DOM's Imaging groups (UI type Category).</summary>
        private static List<Parameter> ImagingParameters(Scanner scanner)
        {
            List<Parameter> parameters = new List<Parameter>();
            foreach (DOMItem item in scanner.ScannerParameters)
            {
                ParameterGroup group = item.Item as ParameterGroup;
                if (group != null && string.Equals(group.Name, "Imaging", StringComparison.OrdinalIgnoreCase)
                    && string.Equals(group.UIType, "Category", StringComparison.OrdinalIgnoreCase))
                    AddParameters(group.Items, parameters);
            }
            return parameters;
        }

        private static void AddParameters(List<DOMItem> items, List<Parameter> parameters)
        {
            foreach (DOMItem item in items)
            {
                ParameterGroup group = item.Item as ParameterGroup;
                if (group != null)
                    AddParameters(group.Items, parameters);
                else
                    parameters.Add((Parameter)item.Item);
            }
        }

        /// <summary>
        /// Writes a configuration file: &lt;configuration model name&gt; with a &lt;parameter id&gt;
        /// element holding each value.
        /// </summary>
        private static GlobalEnumerations.IOReturnCodes WriteConfiguration(string path, Scanner scanner, IEnumerable<Parameter> parameters)
        {
            try
            {
                XDocument document = new XDocument(new XDeclaration("1.0", "utf-8", null),
                    new XElement("configuration",
                        new XAttribute("model", scanner.Model),
                        new XAttribute("name", scanner.ConfigName ?? string.Empty),
                        parameters.Select(p => new XElement("parameter", new XAttribute("id", p.ID), p.CurrentValue ?? string.Empty))));
                document.Save(path);
                return GlobalEnumerations.IOReturnCodes.ISUCCESS;
            }
            catch (Exception e)
            {
                return IOCode(e);
            }
        }

        private static bool IsExtensionOf(GlobalEnumerations.ImageTypes imageType, string extension)
        {
            switch (imageType)
            {
                case GlobalEnumerations.ImageTypes.IMAGE_BITMAP:
                    return extension == "bmp";
                case GlobalEnumerations.ImageTypes.IMAGE_JPEG:
                    return extension == "jpg" || extension == "jpeg";
                default:
                    return extension == "tif" || extension == "tiff";
            }
        }

        /// <summary>The code for a failed file operation.</summary>
        private static GlobalEnumerations.IOReturnCodes IOCode(Exception e)
        {
            if (e is UnauthorizedAccessException || e is System.Security.SecurityException)
                return GlobalEnumerations.IOReturnCodes.IFILE_WRITE_ACCESS;
            if (e is DirectoryNotFoundException)
                return GlobalEnumerations.IOReturnCodes.IPATH_NOT_FOUND;
            if (e is ArgumentException || e is NotSupportedException || e is PathTooLongException)
                return GlobalEnumerations.IOReturnCodes.IPATH_INVALID;
            return GlobalEnumerations.IOReturnCodes.IFAILURE;
        }
    }
}
