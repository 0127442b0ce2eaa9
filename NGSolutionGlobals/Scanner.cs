using System.Collections.Generic;

namespace NGSolutionGlobals
{
    /// <summary>
    /// The DOM of a scanner as its plug-in describes it: the modes it supports and its parameters,
    /// grouped, with each parameter also reachable by its id through RawParameterDictionary.
    /// </summary>
    public class Scanner
    {
        public Scanner()
        {
            Model = string.Empty;
            ConfigName = string.Empty;
            ConfigFileName = string.Empty;
            SupportedCommunicationModes = new List<GlobalEnumerations.ScannerCommunicationMode>();
            ScannerParameters = new List<DOMItem>();
            RawParameterDictionary = new Dictionary<string, Parameter>();
        }

        public string Model { get; set; }
        public bool IsRSM2 { get; set; }
        public List<GlobalEnumerations.ScannerCommunicationMode> SupportedCommunicationModes { get; private set; }
        public string ConfigName { get; set; }
        public string ConfigFileName { get; set; }
        /// <summary>Loaded, or what went wrong while the DOM was read.</summary>
        public GlobalEnumerations.ScannerObjectStates State { get; set; }
        /// <summary>The top-level groups; each entry's Item is a ParameterGroup.</summary>
        public List<DOMItem> ScannerParameters { get; private set; }
        public Dictionary<string, Parameter> RawParameterDictionary { get; private set; }
    }

    /// <summary>
    /// One node of the DOM: its Item is a ParameterGroup or a Parameter.
    /// </summary>
    public class DOMItem
    {
        public object Item { get; set; }
    }

    public class ParameterGroup
    {
        public ParameterGroup()
        {
            Items = new List<DOMItem>();
        }

        public string Name { get; set; }
        /// <summary>How the group is shown, such as "Category".</summary>
        public string UIType { get; set; }
        public List<DOMItem> Items { get; private set; }
    }

    public class Parameter
    {
        public Parameter()
        {
            Values = new List<string>();
        }

        public string ID { get; set; }
        public string Name { get; set; }
        /// <summary>The values to choose from; empty for a parameter that takes any text.</summary>
        public List<string> Values { get; private set; }
        public string DefaultValue { get; set; }
        public string CurrentValue { get; set; }

        public void SetCurrentValue(object value)
        {
            CurrentValue = value == null ? null : value.ToString();
        }
    }
}
