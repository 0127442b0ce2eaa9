/*
 * Lists the locally attached scanners in a tree and opens the one the user double-clicks in the
 * data view. The constructor subscribes to the RSMControl discovery events and creates the binder,
 * and the first Loaded event starts an asynchronous local scanner search. Each progress event
 * stores the reported list under syncObject and marshals CreateBinder onto the UI thread, which
 * refills the binder, rebuilds the tree and clears the busy cursor and indicator; a completed
 * event with a non-Ok status runs NoScannersFound instead. ScannersFound and ScannersLost events
 * add or remove entries and rebuild the tree. A double-click resolves the clicked entry to its
 * root scanner, picks a plugin and calls CreateDOM, which either raises GoToDataViewContentText at
 * once or, for MessagingUSB scanners, marks the entry busy and hands off to LoadDOM one timer tick
 * later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using NGSolutionGlobals;
using NGScannerCommunication;
using NGApplicationManager;
using System.Windows.Controls.Primitives;
using NGDialogs;
using System.ComponentModel;
using System.Windows.Threading;


namespace NGDataView
{
    /// <summary>
    /// Interaction logic for DataViewScannerList.xaml
    /// </summary>
    public partial class DataViewScannerList : UserControl
    {
        # region Data Binding
        /// <summary>
        /// Holds the online scanner and scale collections that the tree is built from; InitData
        /// creates it once with the tree's dispatcher and makes it the grid's DataContext.
        /// </summary>
        FindMultipleScannerData scannerDataBINDER;
        #endregion

        # region Event Handlers
        public delegate void ToggleMainProgressIndicatorDelegate(bool busy);
        /// <summary>
        /// Raised with true when a scanner search starts and with false when CreateBinder or
        /// NoScannersFound finish handling the result.
        /// </summary>
        public event ToggleMainProgressIndicatorDelegate ToggleMainProgressIndicator;

        public delegate void GoToDataViewContentTextDelegate(GlobalEnumerations.DataViewState state, object data, Scanner dom);
        /// <summary>
        /// Raised by LoadDOM and CreateDOM with e_DataViewContent, the chosen list entry and the
        /// Scanner that ApplicationManager returns for it.
        /// </summary>
        public event GoToDataViewContentTextDelegate GoToDataViewContentText;

        public delegate void UpdateCommunicationModeDelegate(GlobalEnumerations.ScannerCommunicationMode mode);
        public event UpdateCommunicationModeDelegate UpdateCommunicationMode;

        public delegate void UpdateOnlineScannerListDelegate(ObservableCollection<ScannerEx> scannerList);
        /// <summary>
        /// Raised on every change to the online list, passing the binder's live collection rather
        /// than a snapshot.
        /// </summary>
        public event UpdateOnlineScannerListDelegate UpdateOnlineScannerList;

        #endregion

        #region Attributes
        /// <summary>
        /// Updated by tvScannerList_SelectedItemChanged and read by the timer tick and LoadDOM; the
        /// double-click handler declares a local of the same name that hides this field inside that
        /// method.
        /// </summary>
        ScannerEx selectedScanner;
        /// <summary>
        /// Keeps the scanner search in the Loaded handler to the first load, since WPF raises
        /// Loaded again each time the control re-enters a visual tree.
        /// </summary>
        bool isInitialized = false;

        /// <summary>
        /// Replaced wholesale by each progress event while syncObject is held; CreateBinder reads
        /// it on the UI thread.
        /// </summary>
        List<RSMScanner> scannerList = new List<RSMScanner>();
        /// <summary>
        /// Taken by the completed, progress and lost handlers. Because those handlers call
        /// Dispatcher.Invoke while holding it, the next progress event waits until the previous
        /// CreateBinder has finished on the UI thread.
        /// </summary>
        object syncObject = new object();

        /// <summary>
        /// The worker.
        /// </summary>
        BackgroundWorker WaitDialogWorker = new BackgroundWorker();

        /// <summary>
        /// The timer get parameters dispatch.
        /// </summary>
        DispatcherTimer timerGetParametersDispatch;

        /// <summary>
        /// The wait dialog.
        /// </summary>
        WaitAnimationDialog waitDialog;

        /// <summary>
        /// The is wait dialog active.
        /// </summary>
        bool IsWaitDialogActive = false;
        #endregion

        #region Constructor
        /// <summary>
        /// InitializeComponent must run first because InitData reads tvScannerList and
        /// gdDataViewScannerList, which it creates. The event subscriptions are made before any
        /// search can start, so no result event is missed.
        /// </summary>
        public DataViewScannerList()
        {
            InitializeComponent();
            GenerateEventHandlers();
            InitData();
        }
        #endregion

        #region Current Implementation
        /// <summary>
        /// Adds ten entries straight to the binder, with models "Model0" to "Model9"; for example i
        /// = 3 yields model "Model3" with the padded revision and family strings.
        /// </summary>
        private void CreateTestData()
        {
            for (int i = 0; i < 10; i++)
            {
                ScannerEx scanner = new ScannerEx("Model" + i.ToString(), "  Rev", "  Family");
                scannerDataBINDER.OnlineScannerList.Add(scanner);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Attaches this control to the RSMControl result events at construction time; the search
        /// itself is deferred to the Loaded handler.
        /// </summary>
        private void GenerateEventHandlers()
        {
            StartListner();
            this.Loaded += new RoutedEventHandler(DataViewScannerList_Loaded);
        }

        /// <summary>
        /// Datas the view scanner list_ loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void DataViewScannerList_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isInitialized)
            {
                isInitialized = true;

                // The constructor has normally created the binder already, so the null check in
                // InitData makes this call a no-op.
                InitData();

                // The wait cursor stays until CreateBinder or NoScannersFound set it back to the
                // arrow.
                Mouse.OverrideCursor = Cursors.Wait;

                GetLocalScanner();
            }
        }

        /// <summary>
        /// Gets the local scanner.
        /// </summary>
        public void GetLocalScanner()
        {
            // The call only starts the search and returns. Results come back through the handlers
            // attached in StartListner, and one of them restores the cursor and indicator. Each
            // call uses a new Guid.
            Mouse.OverrideCursor = Cursors.Wait;
            ApplicationManager manager = ApplicationManager.GetManager();
            ToggleMainProgressIndicator(true);
            manager.RSMControl.GetLocalScannersAsync(Guid.NewGuid());
        }

        /// <summary>
        /// Gets the local scanner_ activate wait dialog.
        /// </summary>
        public void GetLocalScanner_ActivateWaitDialog()
        {
            // Both handlers are attached on each call and detached again in RunWorkerCompleted, so
            // repeated calls do not stack duplicate handlers on the shared worker.
            Mouse.OverrideCursor = Cursors.Wait;
            WaitDialogWorker.DoWork += new DoWorkEventHandler(WaitDialogWorker_DoWork);
            WaitDialogWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WaitDialogWorker_RunWorkerCompleted);
            // Set before the dialog opens so that CreateBinder or NoScannersFound know to close it
            // when the result arrives.
            IsWaitDialogActive = true;
            waitDialog = new WaitAnimationDialog();
            waitDialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            // The worker is started before ShowDialog because ShowDialog blocks this thread until
            // the dialog is closed by one of the result handlers.
            WaitDialogWorker.RunWorkerAsync();
            waitDialog.ShowDialog();
        }

        /// <summary>
        /// Handles the DoWork event of the WaitDialogWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void WaitDialogWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a BackgroundWorker thread and starts the same asynchronous search that
            // GetLocalScanner starts; it returns as soon as the request is issued.
            ApplicationManager manager = ApplicationManager.GetManager();
            ToggleMainProgressIndicator(true);
            manager.RSMControl.GetLocalScannersAsync(Guid.NewGuid());
        }

        /// <summary>
        /// Handles the RunWorkerCompleted event of the WaitDialogWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void WaitDialogWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Removing the handlers here pairs with attaching them in
            // GetLocalScanner_ActivateWaitDialog, leaving the worker ready for the next call.
            WaitDialogWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(WaitDialogWorker_RunWorkerCompleted);
            WaitDialogWorker.DoWork -= new DoWorkEventHandler(WaitDialogWorker_DoWork);
        }

        private delegate void OnNoScannersFoundDelegate();
        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke from the completed handler. It empties
        /// the binder and rebuilds the tree from the empty collections. The grid is hidden here
        /// because the collection-changed handler only ever shows it.
        /// </summary>
        private void NoScannersFound()
        {
            scannerDataBINDER.RemoveAll();
            UpdateList();
            gdList.Visibility = Visibility.Hidden;
            ToggleMainProgressIndicator(false);
            Mouse.OverrideCursor = Cursors.Arrow;

            if (IsWaitDialogActive)
            {
                waitDialog.Close();
                IsWaitDialogActive = false;
            }
        }

        /// <summary>
        /// The null guard lets both the constructor and the Loaded handler call this while creating
        /// the binder only once. The binder is given the tree's dispatcher, and the
        /// collection-changed hook drives the grid visibility and UpdateOnlineScannerList.
        /// </summary>
        private void InitData()
        {
            if (scannerDataBINDER == null)
            {
                scannerDataBINDER = new FindMultipleScannerData(tvScannerList.Dispatcher);
                scannerDataBINDER.OnlineScannerList.CollectionChanged += OnlineScannerList_CollectionChanged;
                scannerDataBINDER.Context = GlobalEnumerations.ScannerContext.e_MainTab;
                gdDataViewScannerList.DataContext = scannerDataBINDER;
            }
        }

        /// <summary>
        /// Called when [online scanner list_ collection changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnlineScannerList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // This only shows the tree. Hiding it when the list is empty is done in CreateBinder
            // and NoScannersFound.
            if (scannerDataBINDER.OnlineScannerList.Count > 0)
            {
                gdList.Visibility = Visibility.Visible;
            }

            // Fires for every change, including the Clear calls in CreateBinder, so listeners also
            // see the intermediate states while the list is refilled.
            UpdateOnlineScannerList(scannerDataBINDER.OnlineScannerList);
        }

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke from the progress handler while
        /// syncObject is held. It clears both collections, re-adds every scanner from the latest
        /// progress list and prunes with ValidateRefresh. It then selects the first entry and ends
        /// the busy state, closing the wait dialog if one is open.
        /// </summary>
        public void CreateBinder()
        {
            if (scannerList != null)
            {
                // Clearing both collections before re-adding means the result reflects only the
                // latest progress list and never accumulates entries from earlier events.
                scannerDataBINDER.OnlineScannerList.Clear();
                scannerDataBINDER.OnlineScaleList.Clear();

                for (int i = 0; i < scannerList.Count; i++)
                {
                    scannerDataBINDER.AddScanner(scannerList[i]);

                    // ItemsSource is rebuilt after each add, so three scanners build the cascaded
                    // model three times, and only the last build holds all three.
                    tvScannerList.ItemsSource = CascadedModel.CreateCascadedModel(scannerDataBINDER.OnlineScannerList, scannerDataBINDER.OnlineScaleList);                        
                }
                // Removes any online entry whose trimmed serial and model pair is absent from the
                // list just received.
                ValidateRefresh(scannerList);
                if (scannerDataBINDER.OnlineScannerList.Count == 0)
                {
                    gdList.Visibility = Visibility.Hidden;
                }
                else
                {
                    gdList.Visibility = Visibility.Visible;
                }
            }
            // Runs even when scannerList is null, so an existing list still gets its first entry
            // selected.
            if (scannerDataBINDER.OnlineScannerList.Count > 0)
            {
                scannerDataBINDER.OnlineSelectedIndex = 0;
            }
            // The busy cursor and indicator are cleared whatever the list contained, empty results
            // included.
            ToggleMainProgressIndicator(false);

            Mouse.OverrideCursor = Cursors.Arrow;

            if (IsWaitDialogActive)
            {
               
                waitDialog.Close();
                IsWaitDialogActive = false;
                
            }


        }
        /// <summary>
        /// A match requires both the trimmed serial number and the trimmed model to be equal; for
        /// example "A1 " and "A1" match. It returns on the first match and false for an empty list.
        /// </summary>
        private bool IsScannerOnline(string model, string serial)
        {
            for (int i = 0; i < scannerDataBINDER.OnlineScannerList.Count; i++)
            {
                if (scannerDataBINDER.OnlineScannerList[i].Scanner.SerialNumber.Trim().Equals(serial.Trim()) && scannerDataBINDER.OnlineScannerList[i].Scanner.Model.Trim().Equals(model.Trim()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works in two passes: first it gathers the unmatched entries into an array sized to the
        /// online count, then it removes them. Removing inside the index loop would shift later
        /// entries past the index. Example: online [A, B, C] against scanners [A, C] gives
        /// tmpScanners [B] with tmpIndex 1, so only B is removed. An empty or null scanners list,
        /// or an empty online list, removes nothing.
        /// </summary>
        private void ValidateRefresh(List<RSMScanner> scanners)
        {
            if (scanners != null && scanners.Count > 0 && scannerDataBINDER.OnlineScannerList.Count > 0)
            {
                RSMScanner[] tmpScanners = new RSMScanner[scannerDataBINDER.OnlineScannerList.Count];
                int tmpIndex = 0;
                for (int i = 0; i < scannerDataBINDER.OnlineScannerList.Count; i++)
                {
                    bool hasFoundMatch = false;
                    for (int j = 0; j < scanners.Count; j++)
                    {
                        if (scanners[j].SerialNumber.Trim() == scannerDataBINDER.OnlineScannerList[i].SerialNumber.Trim() &&
                            scanners[j].Model.Trim() == scannerDataBINDER.OnlineScannerList[i].Model.Trim())
                        {
                            // The inner loop keeps going after a match; this does not change the
                            // result, which only records whether some match exists.
                            hasFoundMatch = true;
                        }
                    }
               
                    if (!hasFoundMatch)
                    {
                        tmpScanners[tmpIndex] = scannerDataBINDER.OnlineScannerList[i].Scanner;
                        tmpIndex++;
                    }

                }
                for (int i = 0; i < tmpIndex; i++)
                {
                    scannerDataBINDER.RemoveScanner(tmpScanners[i]);
                }
            }
        }

        /// <summary>
        /// Passes the scanner straight to the binder, which owns both collections.
        /// </summary>
        public void RemoveScannerItem(RSMScanner scanner)
        {
            scannerDataBINDER.RemoveScanner(scanner);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the listner.
        /// </summary>
        public void StartListner()
        {
            // Called once from the constructor. Calling it again would attach every handler a
            // second time, and StopListner removes only one subscription of each.
            ApplicationManager.GetManager().RSMControl.GetLocalScannersProgressChanged += RSMControl_GetLocalScannersProgressChanged;
            ApplicationManager.GetManager().RSMControl.GetLocalScannersCompleted += RSMControl_GetLocalScannersCompleted;
            ApplicationManager.GetManager().RSMControl.ScannersFound += ScannerFound;
            ApplicationManager.GetManager().RSMControl.ScannersLost += ScannerLost;
        }

        /// <summary>
        /// Stops the listner.
        /// </summary>
        public void StopListner()
        {
            ApplicationManager.GetManager().RSMControl.GetLocalScannersProgressChanged -= RSMControl_GetLocalScannersProgressChanged;
            ApplicationManager.GetManager().RSMControl.GetLocalScannersCompleted -= RSMControl_GetLocalScannersCompleted;
            ApplicationManager.GetManager().RSMControl.ScannersFound -= ScannerFound;
            ApplicationManager.GetManager().RSMControl.ScannersLost -= ScannerLost;
        }

        /// <summary>
        /// Only a non-Ok status is acted on here. It clears the list, ends the busy cursor and
        /// indicator and closes the wait dialog. On success the list is built from the progress events.
        /// </summary>
        private void RSMControl_GetLocalScannersCompleted(object sender, RSMAsyncCompletedEventArgs e)
    {
            // Shares syncObject with the progress handler so that a failure and a rebuild do not
            // run interleaved.
            lock (syncObject)
            {

                if (e.Status != RSMStatus.Ok)
                {
                    // Invoke is synchronous, so this handler, still holding the lock, waits at
                    // SystemIdle priority until the UI thread has run NoScannersFound.
                    Dispatcher.Invoke(DispatcherPriority.SystemIdle, new OnNoScannersFoundDelegate(NoScannersFound));

                }
            }
       }

        /// <summary>
        /// Rs the m control_ get local scanners progress changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NGScannerCommunication.GetScannersProgressChangedEventArgs"/> instance containing the event data.</param>
        private void RSMControl_GetLocalScannersProgressChanged(object sender, GetScannersProgressChangedEventArgs e)
        {
            lock (syncObject)
            {
                // The event's list replaces the field rather than merging into it; CreateBinder
                // then rebuilds the binder from this list alone.
                scannerList = e.Scanners;
                // The synchronous Invoke inside the lock means scannerList cannot be replaced by
                // another progress event before CreateBinder has read it.
                Dispatcher.Invoke(DispatcherPriority.SystemIdle, new OnCreateBinderDelegate(CreateBinder));
            }
        }

        private delegate void OnCreateBinderDelegate();

        /// <summary>
        /// Scanners the found.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NGScannerCommunication.RSMScannerDiscoveryArgs"/> instance containing the event data.</param>
        public void ScannerFound(object sender, RSMScannerDiscoveryArgs e)
        {
            
            // Adds each discovered device whose ScannerType is not None, selects the first entry
            // if nothing is selected (index -1) and then rebuilds the tree on the UI thread.
            RSMScanner[] scanners = e.Scanners;
            foreach (RSMScanner curDevice in scanners)
            {
                if(curDevice.ScannerType != GlobalEnumerations.ScannerCommunicationMode.None)
                     scannerDataBINDER.AddScanner(curDevice);
            }
            if (scannerDataBINDER.OnlineSelectedIndex == -1)
            {
                scannerDataBINDER.OnlineSelectedIndex = 0;
            }


           Dispatcher.Invoke(DispatcherPriority.SystemIdle, new OnUpdate(UpdateList));
           // Blocks the raising thread for 200 ms after the tree refresh before control returns to
           // the event source.
           Thread.Sleep(200);
           
        }
        #region Delegates
        private delegate void OnGetRSMScannerDelegate(ScannerEx arg);
        #endregion

        /// <summary>
        /// Scanners the lost.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NGScannerCommunication.RSMScannerDiscoveryArgs"/> instance containing the event data.</param>
        public void ScannerLost(object sender, RSMScannerDiscoveryArgs e)
        {
            // Removals happen under syncObject, and the tree rebuild is marshalled to the UI
            // thread after the lock is released.
            RSMScanner[] scanners = e.Scanners;
            lock (syncObject)
            {
                foreach (RSMScanner curDevice in scanners)
                {
                    scannerDataBINDER.RemoveScanner(curDevice);
                }
            }
            Dispatcher.Invoke(DispatcherPriority.SystemIdle, new OnUpdate(UpdateList));
        }
        /// <summary>
        /// Updates the list.
        /// </summary>
        void UpdateList()
        {
            // Builds a fresh CascadedModel tree from both binder collections and replaces
            // ItemsSource. The discovery handlers call it through Invoke, and NoScannersFound
            // calls it directly.
            tvScannerList.ItemsSource = CascadedModel.CreateCascadedModel(scannerDataBINDER.OnlineScannerList, scannerDataBINDER.OnlineScaleList);
        }
        /// <summary>
        /// Called when [update].
        /// </summary>
        private delegate void OnUpdate();
        #endregion

        #region ListView Events

        /// <summary>
        /// Sets the state of the scanner item.
        /// </summary>
        /// <param name="SelItem">The sel item.</param>
        /// <param name="busy">if set to <c>true</c> [busy].</param>
        private void SetScannerItemState(ScannerEx SelItem, bool busy)
        {
            // In the busy state the progress and info panels are shown, the flash/beep button is
            // hidden and the wait cursor is set. The idle branch reverses the panels but leaves
            // the cursor alone, so callers such as LoadDOM reset it themselves.
            if (busy)
            {
                SelItem.ShowActionProgress = Visibility.Visible;
                SelItem.ShowActionInfoPanel = Visibility.Visible;
                SelItem.ShowFlashBeepButton = Visibility.Hidden;
                Mouse.OverrideCursor = Cursors.Wait;
            }
            else
            {
                SelItem.ShowActionProgress = Visibility.Hidden;
                SelItem.ShowActionInfoPanel = Visibility.Hidden;
                SelItem.ShowFlashBeepButton = Visibility.Visible;
            }

            SelItem.IsBusy = busy;
        }

        /// <summary>
        /// Loads the DOM.
        /// </summary>
        /// <param name="item">The item.</param>
        private void LoadDOM(object item)
        {
            // Runs on the dispatcher at Normal priority; when called from the timer tick, which
            // already runs on that thread, Invoke executes the lambda synchronously. The item must
            // be a ScannerEx. Three scanner states each show a modal error, and any other state
            // loads image settings and raises GoToDataViewContentText.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ScannerEx scannerItem = item as ScannerEx;
                Scanner FoundScanner = ApplicationManager.GetManager().GetScanner(scannerItem.Scanner);

                if (FoundScanner != null)
                {
                    if (FoundScanner.State == GlobalEnumerations.ScannerObjectStates.ErrorScannerConfigurationError)
                    {
                        // The cursor is reset before each modal error dialog so the dialog is not
                        // shown under the wait cursor.
                        Mouse.OverrideCursor = Cursors.Arrow;
                        ShowInvalidConfiguratinError("USB Connected scanner: " + scannerItem.Scanner.SerialNumber);
                    }
                    else if (FoundScanner.State == GlobalEnumerations.ScannerObjectStates.ErrorConfPluginNotFound)
                    {
                        Mouse.OverrideCursor = Cursors.Arrow;
                        ShowConfigurationPluginNotFoundError("USB Connected scanner: " + scannerItem.Scanner.SerialNumber);
                    }
                    else if (FoundScanner.State == GlobalEnumerations.ScannerObjectStates.ErrorCONFIGIncompleteConfiguration || FoundScanner.State == GlobalEnumerations.ScannerObjectStates.ErrorCONFIGReadError)
                    {
                        Mouse.OverrideCursor = Cursors.Arrow;
                        ShowConfigurationReadError();
                    }
                    else
                    {
                        ApplicationManager.GetManager().GetImageSettingsOnly(FoundScanner);
                        // Registers the field selectedScanner, which the timer tick also passes in
                        // as item, as the data view's scanner.
                        ApplicationManager.GetManager().SetDataViewSelectedScanner(selectedScanner);
                        GoToDataViewContentText(GlobalEnumerations.DataViewState.e_DataViewContent, scannerItem, FoundScanner);
                    }
                }

                // Runs for every outcome, including a null FoundScanner. It clears the busy state
                // that CreateDOM set on the selected entry, duplicating the idle branch of
                // SetScannerItemState.
                if (tvScannerList.SelectedItem != null)
                {
                    ScannerEx selItem = GetSelectedItem();
                    selItem.ShowActionProgress = Visibility.Hidden;
                    selItem.ShowActionInfoPanel = Visibility.Hidden;
                    selItem.ShowFlashBeepButton = Visibility.Visible;
                    selItem.IsBusy = false;
                }

                Mouse.OverrideCursor = Cursors.Arrow;
            }));
        }

        /// <summary>
        /// Shows the invalid configuratin error.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        private void ShowInvalidConfiguratinError(string fileName)
        {
            // Takes the text after the last backslash. Split always returns at least one element,
            // so name is always set; for "USB Connected scanner: 123", which has no backslash,
            // name is the whole string.
            string[] tempArray;
            string name = string.Empty;
            tempArray = fileName.Split('\\');
            if (tempArray.Length > 0)
                name = tempArray[tempArray.Length - 1];


            MessageDialog Dialog = new MessageDialog();
            Dialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.e_ConfigurationError, name);
            Dialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            Dialog.ShowDialog();
            Dialog = null;
        }

        /// <summary>
        /// Shows the configuration plugin not found error.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        private void ShowConfigurationPluginNotFoundError(string fileName)
        {
            string[] tempArray;
            string name = string.Empty;
            // Same trimming as in ShowInvalidConfiguratinError: with no backslash in the text, the
            // whole message is passed to the dialog.
            tempArray = fileName.Split('\\');
            if (tempArray.Length > 0)
                name = tempArray[tempArray.Length - 1];


            MessageDialog Dialog = new MessageDialog();
            Dialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.e_ConfigurationPluginError, name);
            Dialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            Dialog.ShowDialog();
            Dialog = null;
        }

        /// <summary>
        /// Shows the configuration read error.
        /// </summary>
        private void ShowConfigurationReadError()
        {
            MessageDialog Dialog = new MessageDialog();
            // This dialog type takes no argument, so null is passed.
            Dialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.e_ConfigurationReadError, null);
            Dialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            Dialog.ShowDialog();
            Dialog = null;
        }

        private void ShowNoPlugInAvailable(RSMScanner scanner)
        {
            MessageDialog Dialog = new MessageDialog();
            // The dialog receives the scanner object itself as its argument, not a text.
            Dialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.e_NoPluginAvailable, scanner);
            Dialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            Dialog.ShowDialog();
            Dialog = null;
        }

        private void btnPrintUSBBarcode_Click(object sender, RoutedEventArgs e)
        {
            // Opens the configuration popup modally in image-settings mode with no data object.
            ConfigPopupDialog UsbReportDialog = new ConfigPopupDialog();
            UsbReportDialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            UsbReportDialog.SetReportDialogDisplayType(GlobalEnumerations.LoadDialogType.e_ImageSettings, null);
            UsbReportDialog.ShowDialog();
            UsbReportDialog = null;
        }

        /// <summary>
        /// Shows the bluetooth scanner restriction warning.
        /// </summary>
        private void ShowBluetoothScannerRestrictionWarning()
        {
            MessageDialog Dialog = new MessageDialog();
            // Shown by the double-click handler when the selected scanner is Bluetooth, which then
            // stops before any plugin lookup.
            Dialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.e_WarningBluetoothRestriction, null);
            Dialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            Dialog.ShowDialog();
            Dialog = null;
        }

        /// <summary>
        /// Shows the scanner busy message.
        /// </summary>
        private void ShowScannerBusyMessage()
        {
            MessageDialog Dialog = new MessageDialog();
            // Shown by the double-click handler when a DSL tab is open and ApplicationManager
            // reports the selected scanner busy.
            Dialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.e_ScannerBusyWarning, null);
            Dialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            Dialog.ShowDialog();
        }

        /// <summary>
        /// Shows the compatible plugin available.
        /// </summary>
        /// <param name="scanner">The scanner.</param>
        /// <returns></returns>
        private GlobalEnumerations.MessageActionType ShowCompatiblePluginAvailable(RSMScanner scanner)
        {
            // Returns Yes without showing anything, so both callers always go on to CreateDOM with
            // LatestPlugIn.
            return NGSolutionGlobals.GlobalEnumerations.MessageActionType.Yes;
        }

        /// <summary>
        /// Creates the DOM.
        /// </summary>
        /// <param name="pluginObject">The plugin object.</param>
        /// <param name="Item">The item.</param>
        private void CreateDOM(ScannerPlugInVersion pluginObject, ScannerEx Item)
        {
            // Does nothing if ApplicationManager has no Scanner for the plugin, leaving the
            // entry's state unchanged. Any occurrence of MessagingUSB among the supported modes
            // selects the delayed path.
            Scanner curScanner = ApplicationManager.GetManager().GetScanner(pluginObject);
            bool isMessaging = false;
            if (curScanner != null)
            {
                ApplicationManager.GetManager().RSMControl.DataViewSelectedScanner = Item.Scanner;
                for (int i = 0; i < curScanner.SupportedCommunicationModes.Count; i++)
                {
                    if (curScanner.SupportedCommunicationModes[i] == GlobalEnumerations.ScannerCommunicationMode.MessagingUSB)
                    {
                        isMessaging = true;
                    }
                }
                
                if (isMessaging) 
                {
                    // Marks the tree's selected entry busy; for a child selection that is the
                    // child, while Item is the root resolved by the double-click handler.
                    SetScannerItemState(GetSelectedItem(), true);
                    // The tree is disabled so the selection, and with it selectedScanner, cannot
                    // change before the timer fires; the tick handler enables it again.
                    tvScannerList.IsEnabled = false;
                    // The timer is created and its Tick handler attached only once; later calls
                    // just restart it, so the handler is never attached twice.
                    if (timerGetParametersDispatch == null)
                    {
                        timerGetParametersDispatch = new DispatcherTimer();
                        timerGetParametersDispatch.Interval = TimeSpan.FromMilliseconds(1000);
                        timerGetParametersDispatch.Tick += new EventHandler(timerGetParametes_Tick);
                    }

                    timerGetParametersDispatch.Start();
                }
                else
                {
                    // Without MessagingUSB the view switches at once, using Item rather than the
                    // tree selection.
                    ApplicationManager.GetManager().SetDataViewSelectedScanner(Item);
                    GoToDataViewContentText(GlobalEnumerations.DataViewState.e_DataViewContent, Item, curScanner);
                    tvScannerList.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Handles the Tick event of the timerGetParametes control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void timerGetParametes_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each Start in CreateDOM produce exactly one tick, one second
            // later.
            timerGetParametersDispatch.Stop();
            
            if (selectedScanner != null)
                this.LoadDOM(selectedScanner);
            tvScannerList.IsEnabled = true;
        }

        private void lvScannerList_KeyUp(object sender, KeyEventArgs e)
        {
            // The Return key is swallowed here; every other key goes on to the base OnKeyUp.
            if (e.Key == Key.Return)
            {
                return;
            }
            base.OnKeyUp(e);
        }

        private void tvScannerList_SelectedItemChanged(object sender, RoutedEventArgs e)
        {
            // selectedScanner changes only when something is selected, so clearing the selection
            // keeps the previous entry.
            tvScannerList.Tag = e.OriginalSource;
            if (tvScannerList.SelectedItem != null)
            {
                selectedScanner = GetSelectedItem();
            }
        }

        /// <summary>
        /// Gets the selected item.
        /// </summary>
        /// <returns></returns>
        private ScannerEx GetSelectedItem()
        {
            // The cast assumes the tree's items are CascadedModel objects. The entry is matched on
            // Name against Model and ScannerSerialNumber against SerialNumber, exactly and without
            // the trimming ValidateRefresh uses. The first match wins, and null is returned if
            // none is found.
            CascadedModel tempModel = (CascadedModel)tvScannerList.SelectedItem;

            foreach (ScannerEx Item in scannerDataBINDER.OnlineScannerList)
            {
                if (tempModel.Name == Item.Model && tempModel.ScannerSerialNumber == Item.SerialNumber)
                {
                    return Item;
                }
            }
            return null;
        }

        private void tvScannerList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        private void tvScannerList_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            DependencyObject originalSource;
            try
            {
                originalSource = (DependencyObject)e.OriginalSource;

                // Walks up from the clicked element until it finds a TreeViewItem or reaches the
                // TreeView; a click on empty tree space ends at the TreeView and is ignored. Any
                // failure of the walk, such as an element that is not a Visual or a null parent,
                // is caught and also ignored.
                while (!(originalSource is TreeView))
                {
                    originalSource = VisualTreeHelper.GetParent(originalSource);

                    if (originalSource is TreeViewItem)
                        break;

                }
                if (!(originalSource is TreeViewItem))
                    return;
            }
            catch (Exception)
            {
                return;
            }

            if (tvScannerList.SelectedItem == null)
                return;
            // This local hides the field of the same name for the rest of the method; the field is
            // still the one the timer later passes to LoadDOM.
            ScannerEx selectedScanner = GetSelectedItem();
            if (selectedScanner == null)
                return;

            
            //if selected scanner is bluetooth show bluetooth restriction warning
            if (ApplicationManager.GetManager().IsBluetoothScanner(selectedScanner.Scanner))
            {
                ShowBluetoothScannerRestrictionWarning();
                return;
            }

            // if a single scanner DSL file is open or modified and scanner busy show scanner busy message
            if (ApplicationManager.GetManager().IsDSLTabOpen 
                && ApplicationManager.GetManager().IsScannerBusy(selectedScanner.Model,selectedScanner.SerialNumber))
            {
                ShowScannerBusyMessage();
                return;
            }

            if (selectedScanner != null)
            {
                // An entry with ParentScannerID of zero or less is opened itself. The installed
                // PlugIn is preferred, then LatestPlugIn, and otherwise a no-plugin message is
                // shown.
                if (selectedScanner.ParentScannerID <= 0)
                {


                     
                    if (selectedScanner.Scanner.PlugIn.Type != GlobalEnumerations.NGPluginTypes.PluginNONE)
                    {
                        CreateDOM(selectedScanner.Scanner.PlugIn, selectedScanner);
                    }
                    else if (selectedScanner.Scanner.LatestPlugIn.Type != GlobalEnumerations.NGPluginTypes.PluginNONE)
                    {
                        GlobalEnumerations.MessageActionType selection = ShowCompatiblePluginAvailable(selectedScanner.Scanner);
                        if (selection == GlobalEnumerations.MessageActionType.Yes)
                        {
                            CreateDOM(selectedScanner.Scanner.LatestPlugIn, selectedScanner);
                        }
                    }

                    else
                    {
                        // Makes sure the selected entry is shown idle before the no-plugin message
                        // appears.
                        SetScannerItemState(GetSelectedItem(), false);
                        ShowNoPlugInAvailable(selectedScanner.Scanner);
                        return;
                    }

                }
                else
                {
                    // A child entry opens its root scanner with the root's plugin; if no root is
                    // found in the online list, nothing happens.
                    ScannerEx rootItem = CheckForRootParent(selectedScanner);
                    if (rootItem != null)
                    {
                        if (rootItem.Scanner.PlugIn.Type != GlobalEnumerations.NGPluginTypes.PluginNONE)
                        {
                            CreateDOM(rootItem.Scanner.PlugIn, rootItem);
                        }
                        else if (rootItem.Scanner.LatestPlugIn.Type != GlobalEnumerations.NGPluginTypes.PluginNONE)
                        {
                            GlobalEnumerations.MessageActionType selection = ShowCompatiblePluginAvailable(rootItem.Scanner);
                            if (selection == GlobalEnumerations.MessageActionType.Yes)
                            {
                                CreateDOM(rootItem.Scanner.LatestPlugIn, rootItem);
                            }
                        }
                        else
                        {
                            SetScannerItemState(GetSelectedItem(), false);
                            ShowNoPlugInAvailable(rootItem.Scanner);
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Finds the online entry whose Id equals the item's ParentScannerID and recurses until it
        /// reaches an entry with ParentScannerID of zero or less. Example: C has parent 2, B has Id
        /// 2 and parent 1, and A has Id 1 and parent 0, so C resolves to A. If no parent is found,
        /// null is returned.
        /// </summary>
        private ScannerEx CheckForRootParent(ScannerEx ScannerItem)
        {
            foreach (ScannerEx item in scannerDataBINDER.OnlineScannerList)
            {
                if (item.Scanner.Id == ScannerItem.ParentScannerID)
                {
                    if (item.ParentScannerID <= 0)
                    {
                        return item;
                    }
                    else
                    {
                        return CheckForRootParent(item);
                    }

                }
            }

            return null;

        }

        private void TreeViewToggleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;// preventing expand the tree...
        }

        #endregion




    }
}
