using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using NGSolutionGlobals;
using System.Windows;

namespace NGDataView
{
    public class CascadedModel
    {
        public CascadedModel()
        {
            ScannerSerialNumber = "";
            Name = "";
            Children = new List<CascadedModel>();
            DataViewScannerItem = new DataViewScanner();
        }

        public List<CascadedModel> Children
        { get; private set; }

        public string Name
        { get; private set; }

        public DataViewScanner DataViewScannerItem
        { get; private set; }

        public string ScannerSerialNumber
        { get; private set; }

        /// <summary>
        /// Builds a tree with one root per top-level scanner, where ParentScannerID &lt;= 0. A
        /// cascaded scanner is attached only when its parent came earlier in List; otherwise it is
        /// left out without notice. Each scanner's scale becomes a leaf child of that scanner.
        /// </summary>
        public static List<CascadedModel> CreateCascadedModel(ObservableCollection<ScannerEx> List, ObservableCollection<RSMScale> ScaleList)
        {
            List<CascadedModel> cascadedModels = new List<CascadedModel>();
            List<CascadedModel> tempCM = new List<CascadedModel>();
            ObservableCollection<RSMScale> tempScaleList = new ObservableCollection<RSMScale>();
            // The copied scale list is not used to build the tree.
            tempScaleList = CreateLocalScaleList(ScaleList);

            for (int i = 0; i < List.Count; i++)
            {
                // Zero or a negative value means the scanner has no parent.
                if (List[i].Scanner.ParentScannerID <= 0)
                {
                    CascadedModel tempModel = new CascadedModel();
                    tempModel.Name = List[i].Model;
                    tempModel.ScannerSerialNumber = List[i].SerialNumber;

                    tempModel.DataViewScannerItem.ucDataViewScannerHeader.imgScannerFamilyImageBorder.Visibility = System.Windows.Visibility.Visible;
                    tempModel.DataViewScannerItem.ucDataViewScannerHeader.imgScaleImageBorder.Visibility = System.Windows.Visibility.Hidden;
                    
                    
                    
                    tempModel.DataViewScannerItem.DataContext = List[i];
                    tempModel.DataViewScannerItem.ucDataViewScannerHeader.ToolTip = "Double click to select this scanner";

                    cascadedModels.Add(tempModel);
                    tempCM.Add(tempModel);

                    if (List[i].Scanner.Scale != null)
                    {
                        CascadedModel tempMod = new CascadedModel();
                        tempMod.Name = List[i].Scanner.Scale.Model;
                        tempMod.ScannerSerialNumber = List[i].Scanner.Scale.SerialNumber;
                        tempMod.DataViewScannerItem.DataContext = List[i].Scanner.Scale;
                        
                        // The scale node is added ahead of any cascaded scanners, so it is the
                        // first child.
                        tempModel.Children.Add(tempMod);
                        		
                        tempMod.DataViewScannerItem.ucDataViewScannerHeader.imgScannerFamilyImageBorder.Visibility = System.Windows.Visibility.Hidden;
                        tempMod.DataViewScannerItem.ucDataViewScannerHeader.imgScaleImageBorder.Visibility = System.Windows.Visibility.Visible;
                        
                        tempMod.DataViewScannerItem.ucDataViewScannerHeader.ConfigWrapPanel.Visibility = System.Windows.Visibility.Hidden;
                        tempMod.DataViewScannerItem.ucDataViewScannerHeader.tblFW.Visibility = System.Windows.Visibility.Hidden;
                        tempMod.DataViewScannerItem.ucDataViewScannerHeader.tblFWContent.Visibility = System.Windows.Visibility.Hidden;
                        tempMod.DataViewScannerItem.ucDataViewScannerHeader.tblSpace.Visibility = System.Windows.Visibility.Hidden;


                        tempMod.DataViewScannerItem.ucDataViewScannerHeader.ToolTip = null;
                    }
                  
                }
                else
                {
                    // Only scanner nodes are in tempCM, so the cast to ScannerEx holds; scale
                    // nodes are never looked at as parents.
                    for (int j = 0; j < tempCM.Count; j++)
                    {
                        if (((ScannerEx)tempCM[j].DataViewScannerItem.DataContext).Scanner.Id == List[i].ParentScannerID)
                        {
                            CascadedModel parent = tempCM[j];
                            CascadedModel tempModel = new CascadedModel();
                            tempModel.Name = List[i].Model;
                            tempModel.ScannerSerialNumber = List[i].SerialNumber;

                            tempModel.DataViewScannerItem.ucDataViewScannerHeader.imgScannerFamilyImageBorder.Visibility = System.Windows.Visibility.Visible;
                            tempModel.DataViewScannerItem.ucDataViewScannerHeader.imgScaleImageBorder.Visibility = System.Windows.Visibility.Hidden;
                            

                            tempModel.DataViewScannerItem.DataContext = List[i];
                            tempModel.DataViewScannerItem.ucDataViewScannerHeader.ToolTip = "Double click to select this scanner";

                            parent.Children.Add(tempModel);
                            // Cascaded scanners are added to the search list too, so deeper chains
                            // also work, as long as the list order puts parents first.
                            tempCM.Add(tempModel);

                            if (List[i].Scanner.Scale != null)
                            {
                                CascadedModel tempMod = new CascadedModel();
                                tempMod.Name = List[i].Scanner.Scale.Model;
                                tempMod.ScannerSerialNumber = List[i].Scanner.Scale.SerialNumber;
                                tempMod.DataViewScannerItem.DataContext = List[i].Scanner.Scale;
                                tempModel.Children.Add(tempMod);

                                tempMod.DataViewScannerItem.ucDataViewScannerHeader.imgScannerFamilyImageBorder.Visibility = System.Windows.Visibility.Hidden;
                                tempMod.DataViewScannerItem.ucDataViewScannerHeader.imgScaleImageBorder.Visibility = System.Windows.Visibility.Visible;
                                tempMod.DataViewScannerItem.ucDataViewScannerHeader.ConfigWrapPanel.Visibility = System.Windows.Visibility.Hidden;
                                tempMod.DataViewScannerItem.ucDataViewScannerHeader.tblFW.Visibility = System.Windows.Visibility.Hidden;
                                tempMod.DataViewScannerItem.ucDataViewScannerHeader.tblFWContent.Visibility = System.Windows.Visibility.Hidden;
                                tempMod.DataViewScannerItem.ucDataViewScannerHeader.tblSpace.Visibility = System.Windows.Visibility.Hidden;
                                tempMod.DataViewScannerItem.ucDataViewScannerHeader.ToolTip = null;
                            }
                            break;
                        }
                    }
                
                }
            }
            
            return cascadedModels;
        }

        /// <summary>
        /// Makes a shallow copy: a new collection that holds the same RSMScale items.
        /// </summary>
        private static ObservableCollection<RSMScale> CreateLocalScaleList(ObservableCollection<RSMScale> ScaleList)
        {
            ObservableCollection<RSMScale> tempScaleList = new ObservableCollection<RSMScale>();
            foreach (RSMScale Scale in ScaleList)
            {
                tempScaleList.Add(Scale);
            }
            return tempScaleList;
        }
    }
}
