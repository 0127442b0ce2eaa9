/*
 * Drives the manager returned by GetManager through plug-in loading, saving, cloning,
 * compatibility checks, image file I/O and setting lookups, asserting the return codes it gives
 * back on success and on each failure. Most tests start from a Scanner DOM read from the
 * SCN-4500.xml plug-in file and then change or copy it. xUnit makes a new instance of the class
 * for each test, so every test gets its own empty temp folder from the constructor, and Dispose
 * deletes that folder afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NGApplicationManager;
using NGSolutionGlobals;
using Xunit;

namespace Tests
{
    public class ApplicationManagerTests : IDisposable
    {
        private readonly ApplicationManager manager = ApplicationManager.GetManager();
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no hyphens) makes each test's folder name unique,
        /// so tests running side by side never share files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "DataViewTests_" + Guid.NewGuid().ToString("N"));

        public ApplicationManagerTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive flag is needed because saving tests leave files behind, and deleting a
            // folder that still holds files would otherwise throw.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Only the type and file name are filled in, and GetScanner needs no more than these to
        /// find and read a plug-in file.
        /// </summary>
        private static ScannerPlugInVersion PlugIn(string fileName)
        {
            return new ScannerPlugInVersion { Type = GlobalEnumerations.NGPluginTypes.PluginAvailable, FileName = fileName };
        }

        private Scanner Dom()
        {
            // Later tests rely on this DOM's layout: the first group's first category starts with
            // the IMG_FILE_FORMAT parameter, whose default is JPEG.
            return manager.GetScanner(PlugIn("SCN-4500.xml"));
        }

        [Fact]
        public void PlugInFileIsReadIntoTheScannerDom()
        {
            Scanner dom = Dom();
            Assert.Equal("SCN-4500", dom.Model);
            Assert.True(dom.IsRSM2);
            Assert.Contains(GlobalEnumerations.ScannerCommunicationMode.SnapiImg, dom.SupportedCommunicationModes);
            // ScannerParameters holds wrappers whose Item is either a ParameterGroup or a
            // Parameter, so the tree is walked by casting each Item to the kind expected at that
            // depth.
            ParameterGroup imaging = (ParameterGroup)dom.ScannerParameters[0].Item;
            Assert.Equal("Imaging", imaging.Name);
            ParameterGroup category = (ParameterGroup)imaging.Items[0].Item;
            Parameter format = (Parameter)category.Items[0].Item;
            // Assert.Same proves the dictionary and the tree hold one shared object, so a value
            // changed through either one shows in both.
            Assert.Same(format, dom.RawParameterDictionary[format.ID]);
            // A freshly loaded DOM starts at its defaults, and that default must be one of the
            // parameter's allowed values.
            Assert.Equal(format.DefaultValue, format.CurrentValue);
            Assert.Contains(format.CurrentValue, format.Values);
        }

        [Fact]
        public void ConnectedScannerDomTellsWhatWentWrong()
        {
            // The file goes into the Plugins folder under the base directory, so GetScanner finds
            // it by name and then fails to parse it, rather than reporting it as not found.
            string broken = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "Broken.xml");
            File.WriteAllText(broken, "<plugin model=");
            try
            {
                // A null file name gives an empty ScannerPlugInVersion, which tests the case of a
                // scanner reporting no plug-in at all.
                Func<string, string, GlobalEnumerations.ScannerObjectStates> state = (model, file) =>
                    manager.GetScanner(new RSMScanner { Model = model, PlugIn = file == null ? new ScannerPlugInVersion() : PlugIn(file) }).State;
                Assert.Equal(GlobalEnumerations.ScannerObjectStates.Loaded, state("SCN-4500", "SCN-4500.xml"));
                Assert.Equal(GlobalEnumerations.ScannerObjectStates.ErrorConfPluginNotFound, state("SCN-4500", null));
                Assert.Equal(GlobalEnumerations.ScannerObjectStates.ErrorConfPluginNotFound, state("SCN-4500", "Missing.xml"));
                Assert.Equal(GlobalEnumerations.ScannerObjectStates.ErrorCONFIGReadError, state("SCN-4500", "Broken.xml"));
                // The plug-in file reads correctly, but it describes SCN-4500 while the connected
                // scanner is SCN-2200, so the mismatch gives a configuration error.
                Assert.Equal(GlobalEnumerations.ScannerObjectStates.ErrorScannerConfigurationError, state("SCN-2200", "SCN-4500.xml"));
            }
            finally
            {
                // The file lies outside the temp folder that Dispose deletes, so finally removes
                // it even when an assertion fails.
                File.Delete(broken);
            }
        }

        [Fact]
        public void SavedConfigurationHoldsTheDomNameAndValues()
        {
            Scanner dom = Dom();
            dom.ConfigName = "Front";
            // Changing a value away from its default shows that the save writes current values,
            // not defaults.
            dom.RawParameterDictionary["IMG_FILE_FORMAT"].SetCurrentValue("TIFF");
            string path = Path.Combine(folder, "Front.scncfg");

            Assert.Equal(GlobalEnumerations.IOReturnCodes.ISUCCESS, manager.SaveScannerConfiguration(dom, path));
            // Saving records only the file name on the DOM, not the full path.
            Assert.Equal("Front.scncfg", dom.ConfigFileName);
            XElement saved = XDocument.Load(path).Root;
            Assert.Equal("SCN-4500", (string)saved.Attribute("model"));
            Assert.Equal("Front", (string)saved.Attribute("name"));
            Assert.Equal(dom.RawParameterDictionary.Count, saved.Elements("parameter").Count());
            Assert.Equal("TIFF", saved.Elements("parameter").Single(p => (string)p.Attribute("id") == "IMG_FILE_FORMAT").Value);
            // A path into a folder that does not exist gives a failure code instead of an
            // exception.
            Assert.NotEqual(GlobalEnumerations.IOReturnCodes.ISUCCESS, manager.SaveScannerConfiguration(dom, Path.Combine(folder, "none", "x.scncfg")));
        }

        [Fact]
        public void CloneValuesChangeOnTheirOwn()
        {
            Scanner dom = Dom();
            Scanner clone;
            Assert.True(manager.CloneScanner(dom, out clone));
            Parameter copied = clone.RawParameterDictionary["IMG_FILE_FORMAT"];
            // The change to the clone leaves the source at JPEG, so the values must be copied
            // rather than shared.
            copied.SetCurrentValue("BMP");
            Assert.Equal("JPEG", dom.RawParameterDictionary["IMG_FILE_FORMAT"].CurrentValue);
            ParameterGroup category = (ParameterGroup)((ParameterGroup)clone.ScannerParameters[0].Item).Items[0].Item;
            // Inside the clone, the tree and the dictionary still share each parameter object, as
            // they do in the source.
            Assert.Same(copied, category.Items[0].Item);
            Assert.False(manager.CloneScanner(null, out clone));
        }

        [Fact]
        public void ConfigurationForAnotherModelIsIncompatible()
        {
            Scanner dom = Dom();
            Assert.Equal(GlobalEnumerations.ConfigurationCompatibilities.COMPATIBLE,
                manager.RSMScannerCompatibility(new RSMScanner { Model = "SCN-4500" }, dom));
            Assert.Equal(GlobalEnumerations.ConfigurationCompatibilities.INCOMPATIBLE,
                manager.RSMScannerCompatibility(new RSMScanner { Model = "SCN-2200" }, dom));
        }

        [Fact]
        public void SaveImageToPCWritesTheRawBytesOrSaysWhatFailed()
        {
            byte[] raw = { 0x42, 0x4D, 1, 2, 3 };
            string path = Path.Combine(folder, "image.bmp");
            // The third argument allows overwriting; the same call with false gives
            // FILE_ALREADY_EXISTS once the file exists.
            Assert.Equal(GlobalEnumerations.IOReturnCodes.ISUCCESS, manager.SaveImageToPC(path, raw, true, GlobalEnumerations.ImageTypes.IMAGE_BITMAP));
            // The file must hold exactly the bytes passed in, unchanged.
            Assert.Equal(raw, File.ReadAllBytes(path));

            // A file name with no extension, or with one not used for images, gives a warning code
            // and is not written.
            Assert.Equal(GlobalEnumerations.IOReturnCodes.WARNING_FILE_MISSING_EXTENTION,
                manager.SaveImageToPC(Path.Combine(folder, "image"), raw, true, GlobalEnumerations.ImageTypes.IMAGE_BITMAP));
            Assert.Equal(GlobalEnumerations.IOReturnCodes.WARNING_FILE_UNKNOWN_EXTENTION,
                manager.SaveImageToPC(Path.Combine(folder, "image.txt"), raw, true, GlobalEnumerations.ImageTypes.IMAGE_BITMAP));
            Assert.Equal(GlobalEnumerations.IOReturnCodes.IPATH_NOT_FOUND,
                manager.SaveImageToPC(Path.Combine(folder, "none", "image.bmp"), raw, true, GlobalEnumerations.ImageTypes.IMAGE_BITMAP));
            // The NUL character makes the path invalid before any folder is checked.
            Assert.Equal(GlobalEnumerations.IOReturnCodes.IPATH_INVALID,
                manager.SaveImageToPC("bad\0name.bmp", raw, true, GlobalEnumerations.ImageTypes.IMAGE_BITMAP));
            Assert.Equal(GlobalEnumerations.IOReturnCodes.FILE_ALREADY_EXISTS,
                manager.SaveImageToPC(path, raw, false, GlobalEnumerations.ImageTypes.IMAGE_BITMAP));
            Assert.Equal(GlobalEnumerations.IOReturnCodes.IFAILURE,
                manager.SaveImageToPC(path, null, true, GlobalEnumerations.ImageTypes.IMAGE_BITMAP));
            // A folder holding an image-like name cannot be opened as a file, so writing to it
            // fails with IFILE_WRITE_ACCESS.
            string folderNamedLikeAnImage = Directory.CreateDirectory(Path.Combine(folder, "taken.bmp")).FullName;
            Assert.Equal(GlobalEnumerations.IOReturnCodes.IFILE_WRITE_ACCESS,
                manager.SaveImageToPC(folderNamedLikeAnImage, raw, true, GlobalEnumerations.ImageTypes.IMAGE_BITMAP));
        }

        [Fact]
        public void DeleteImageFileDeletesOrSaysWhatFailed()
        {
            string path = Path.Combine(folder, "image.jpg");
            File.WriteAllBytes(path, new byte[] { 1 });
            Assert.Equal(GlobalEnumerations.IOReturnCodes.ISUCCESS, manager.DeleteImageFile(path));
            Assert.False(File.Exists(path));
            // Deleting the same path again, now that the file is gone, gives IPATH_NOT_FOUND.
            Assert.Equal(GlobalEnumerations.IOReturnCodes.IPATH_NOT_FOUND, manager.DeleteImageFile(path));
        }

        [Fact]
        public void SettingNodesGiveTheConfigurationFileSettings()
        {
            Assert.Equal(".scncfg", manager.Resources.GetSettingNode("/appconfig/settings/file/configuration/extension"));
            Assert.Contains("*.scncfg", manager.Resources.GetSettingNode("/appconfig/settings/file/configuration/filter"));
            // The location setting expands USERPROFILE, so pointing that variable at the temp
            // folder makes the expected value predictable; the variable stays changed for the rest
            // of the process.
            Environment.SetEnvironmentVariable("USERPROFILE", folder);
            Assert.Equal(folder + "\\Documents", manager.Resources.GetSettingNode("/appconfig/settings/file/configuration/location"));
            // A path to a node that does not exist gives null, not an exception.
            Assert.Null(manager.Resources.GetSettingNode("/appconfig/none"));
        }
    }
}
