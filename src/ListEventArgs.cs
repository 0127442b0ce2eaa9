/*
 * Carries the mode picked in the mode list; the sender reuses one instance.
 */
using System;
using NGSolutionGlobals;

namespace NGDataView
{
    public class ListEventArgs : EventArgs
    {
        public GlobalEnumerations.ScannerCommunicationMode CommunicationMode;

        public ListEventArgs()
        {
            
        }
    }

}
