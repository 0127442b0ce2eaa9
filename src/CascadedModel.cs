/*
 * Builds the tree of scanner and scale nodes shown in the data view, where each node owns its own
 * DataViewScanner control with a header already set for that kind of node. CreateCascadedModel
 * reads scannerList once in order. A top-level scanner becomes a root, and a cascaded scanner is
 * hung under the matching scanner node it has already built. A scale is always a leaf under its
 * scanner. Only the roots are returned, and the rest of the tree is reached through Children.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using NGSolutionGlobals;
using System.Windows;

namespace NGDataView
{
    public class CascadedModel
    {
        /// <summary>
        /// Starts every node with empty strings, an empty child list and a new DataViewScanner.
        /// This lets CreateCascadedModel set header visibility and DataContext straight away.
        /// </summary>
        public CascadedModel()
        {
            ScannerSerialNumber = "";
            Name = "";
            Children = new List<CascadedModel>();
            DataViewScannerItem = new DataViewScanner();
        }

        /// <summary>
        /// Holds the cascaded scanner nodes and, when the scanner has a scale, one scale leaf. The
        /// private setters mean only this class fills the tree.
        /// </summary>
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
        /// cascaded scanner is attached only when its parent came earlier in scannerList; otherwise it is
        /// left out without notice. Each scanner's scale becomes a leaf child of that scanner.
        /// </summary>
        public static List<CascadedModel> CreateCascadedModel(ObservableCollection<ScannerEx> scannerList, ObservableCollection<RSMScale> ScaleList)
        {
            // cascadedModels gets only the roots and is what the method returns. scannerNodes gets
            // every scanner node, root or cascaded, and serves as the parent lookup table.
            List<CascadedModel> cascadedModels = new List<CascadedModel>();
            List<CascadedModel> scannerNodes = new List<CascadedModel>();
            ObservableCollection<RSMScale> tempScaleList = CreateLocalScaleList(ScaleList);

            for (int i = 0; i < scannerList.Count; i++)
            {
                // Both zero and negative parent ids count as top level.
                if (scannerList[i].Scanner.ParentScannerID <= 0)
                {
                    CascadedModel scannerNode = new CascadedModel();
                    scannerNode.Name = scannerList[i].Model;
                    scannerNode.ScannerSerialNumber = scannerList[i].SerialNumber;

                    // A scanner header shows the family image and hides the scale image; scale
                    // nodes do the reverse further down.
                    scannerNode.DataViewScannerItem.ucDataViewScannerHeader.imgScannerFamilyImageBorder.Visibility = System.Windows.Visibility.Visible;
                    scannerNode.DataViewScannerItem.ucDataViewScannerHeader.imgScaleImageBorder.Visibility = System.Windows.Visibility.Hidden;
                    
                    
                    
                    // The DataContext must stay the ScannerEx for scanner nodes, because the
                    // parent search below casts it back to read Scanner.Id.
                    scannerNode.DataViewScannerItem.DataContext = scannerList[i];
                    scannerNode.DataViewScannerItem.ucDataViewScannerHeader.ToolTip = "Double click to select this scanner";

                    cascadedModels.Add(scannerNode);
                    scannerNodes.Add(scannerNode);

                    // The scale leaf comes from Scanner.Scale on the scanner itself, not from
                    // ScaleList.
                    if (scannerList[i].Scanner.Scale != null)
                    {
                        CascadedModel scaleNode = new CascadedModel();
                        scaleNode.Name = scannerList[i].Scanner.Scale.Model;
                        scaleNode.ScannerSerialNumber = scannerList[i].Scanner.Scale.SerialNumber;
                        // The scale's DataContext is the scale object, and scale nodes never enter
                        // scannerNodes, so the ScannerEx cast in the parent search never meets
                        // them.
                        scaleNode.DataViewScannerItem.DataContext = scannerList[i].Scanner.Scale;
                        
                        scannerNode.Children.Add(scaleNode);
                        		
                        scaleNode.DataViewScannerItem.ucDataViewScannerHeader.imgScannerFamilyImageBorder.Visibility = System.Windows.Visibility.Hidden;
                        scaleNode.DataViewScannerItem.ucDataViewScannerHeader.imgScaleImageBorder.Visibility = System.Windows.Visibility.Visible;
                        
                        // A scale header hides the config panel and firmware text blocks. The
                        // tooltip is cleared below, so scale nodes give no double-click hint.
                        scaleNode.DataViewScannerItem.ucDataViewScannerHeader.ConfigWrapPanel.Visibility = System.Windows.Visibility.Hidden;
                        scaleNode.DataViewScannerItem.ucDataViewScannerHeader.tblFW.Visibility = System.Windows.Visibility.Hidden;
                        scaleNode.DataViewScannerItem.ucDataViewScannerHeader.tblFWContent.Visibility = System.Windows.Visibility.Hidden;
                        scaleNode.DataViewScannerItem.ucDataViewScannerHeader.tblSpace.Visibility = System.Windows.Visibility.Hidden;


                        scaleNode.DataViewScannerItem.ucDataViewScannerHeader.ToolTip = null;
                    }
                  
                }
                else
                {
                    // Only scanner nodes are in scannerNodes, so the cast to ScannerEx holds; scale
                    // nodes are never looked at as parents.
                    for (int j = 0; j < scannerNodes.Count; j++)
                    {
                        // This is a linear search by id over every scanner node built so far, so n
                        // scanners can cost up to n·n comparisons.
                        if (((ScannerEx)scannerNodes[j].DataViewScannerItem.DataContext).Scanner.Id == scannerList[i].ParentScannerID)
                        {
                            CascadedModel parent = scannerNodes[j];
                            CascadedModel scannerNode = new CascadedModel();
                            scannerNode.Name = scannerList[i].Model;
                            scannerNode.ScannerSerialNumber = scannerList[i].SerialNumber;

                            scannerNode.DataViewScannerItem.ucDataViewScannerHeader.imgScannerFamilyImageBorder.Visibility = System.Windows.Visibility.Visible;
                            scannerNode.DataViewScannerItem.ucDataViewScannerHeader.imgScaleImageBorder.Visibility = System.Windows.Visibility.Hidden;
                            

                            scannerNode.DataViewScannerItem.DataContext = scannerList[i];
                            scannerNode.DataViewScannerItem.ucDataViewScannerHeader.ToolTip = "Double click to select this scanner";

                            // Adding the new node to scannerNodes lets later entries attach
                            // beneath it. For example, with A as a root, B whose parent is A, and
                            // D whose parent is B, in that order, the tree becomes A > B > D.
                            parent.Children.Add(scannerNode);
                            scannerNodes.Add(scannerNode);

                            if (scannerList[i].Scanner.Scale != null)
                            {
                                CascadedModel scaleNode = new CascadedModel();
                                scaleNode.Name = scannerList[i].Scanner.Scale.Model;
                                scaleNode.ScannerSerialNumber = scannerList[i].Scanner.Scale.SerialNumber;
                                scaleNode.DataViewScannerItem.DataContext = scannerList[i].Scanner.Scale;
                                scannerNode.Children.Add(scaleNode);

                                scaleNode.DataViewScannerItem.ucDataViewScannerHeader.imgScannerFamilyImageBorder.Visibility = System.Windows.Visibility.Hidden;
                                scaleNode.DataViewScannerItem.ucDataViewScannerHeader.imgScaleImageBorder.Visibility = System.Windows.Visibility.Visible;
                                scaleNode.DataViewScannerItem.ucDataViewScannerHeader.ConfigWrapPanel.Visibility = System.Windows.Visibility.Hidden;
                                scaleNode.DataViewScannerItem.ucDataViewScannerHeader.tblFW.Visibility = System.Windows.Visibility.Hidden;
                                scaleNode.DataViewScannerItem.ucDataViewScannerHeader.tblFWContent.Visibility = System.Windows.Visibility.Hidden;
                                scaleNode.DataViewScannerItem.ucDataViewScannerHeader.tblSpace.Visibility = System.Windows.Visibility.Hidden;
                                scaleNode.DataViewScannerItem.ucDataViewScannerHeader.ToolTip = null;
                            }
                            // Stops at the first matching parent, so a scanner is attached once
                            // even if two nodes share the same id.
                            break;
                        }
                    }
                
                }
            }
            
            // An empty scannerList gives an empty list of roots.
            return cascadedModels;
        }

        /// <summary>
        /// Returns a new collection with ScaleList's entries in the same order. Adding to or
        /// removing from it leaves ScaleList's membership unchanged.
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
