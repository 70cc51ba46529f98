/*
 * Turns the references found under one node of a session into tree display items, in one of two
 * layouts. The session is browsed and the result may be sorted by browse name. With showReferences
 * on, items are grouped under one header item per reference type. Otherwise there is one flat item
 * per distinct target NodeId. A browse failure is logged and gives an empty list.
 */
using Opc.Ua;
using Calrito.Opc.Ua.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calrito.Opc.Client.Model.Project
{
    public class BrowseAction
    {
        public BrowseAction()
        {

        }

        public IList<ReferenceDescriptionDisplayItem> Browse(SessionDisplayItem sessionDisplayItem, NodeId nodeId, bool showReferences, object sender)
        {
            IList<ReferenceDescriptionDisplayItem> result = new List<ReferenceDescriptionDisplayItem>();

            IList<ReferenceDescriptionEx> nodes = null;
            try
            {
                // If this call throws, nodes stays null and the method returns the empty result
                // list.
                nodes = sessionDisplayItem.Session.Browse(nodeId);

                if (ApplicationManagement.ApplicationSettings.AreNodesOrdered)
                    nodes = nodes?.OrderBy(r => r.BrowseName?.Name)?.ToList();
            }
            catch (Exception exc)
            {
                ApplicationManagement.Log(TraceMasks.StackTrace, "BrowseAction.Browse", "Browse error: " + exc.Message, exc);

            }


            if (nodes != null)
            {
                // The `as` cast gives null when sender is not a display item, so the new items
                // then have no parent.
                ReferenceDescriptionDisplayItem selectedNode = sender as ReferenceDescriptionDisplayItem;
                if (showReferences)
                {
                    //grouping by refernce types
                    var existingGroups = nodes.GroupBy(node => node.ReferenceTypeName);

                    // Example: two HasComponent references and one HasProperty reference give two
                    // header items, with two children and one child.
                    foreach (var group in existingGroups)
                    {
                        var previewItem = group.ToList()[0];

                        // The header is a synthetic reference whose NodeId and names come from the
                        // reference type of the group's first entry.
                        ReferenceDescriptionEx tempNode = new ReferenceDescriptionEx(new ReferenceDescription());

                        tempNode.NodeId = new ExpandedNodeId(previewItem.ReferenceTypeId);
                        tempNode.BrowseName = new QualifiedName(previewItem.ReferenceTypeName);
                        tempNode.DisplayName = new LocalizedText(previewItem.ReferenceTypeName);
                        tempNode.ReferenceTypeName = previewItem.ReferenceTypeName;

                        ReferenceDescriptionDisplayItem displayItem = new ReferenceDescriptionDisplayItem(selectedNode, tempNode,sessionDisplayItem);
                        displayItem.IsAReferenceTypeDisplayItem = true;
                        result.Add(displayItem);

                        foreach (var item in group)
                        {
                            ReferenceDescriptionDisplayItem display = new ReferenceDescriptionDisplayItem(displayItem, item, sessionDisplayItem);
                            // The children are flagged so that they show their own references too.
                            display.ShowReferences = true;
                            displayItem.Children.Add(display);
                        }
                        displayItem.Children.RemoveAt(0); // remove prewievItem
                    }

                }
                else if (nodes != null && nodes.Count() > 0)
                {
                    var itemsInResult = new HashSet<string>();
                    foreach (ReferenceDescriptionEx node in nodes)
                    {
                        // Duplicates are detected by the NodeId string, and only the first
                        // reference to each target is kept.
                        if (!itemsInResult.Contains(node.NodeId.ToString()))
                        {
                            itemsInResult.Add(node.NodeId.ToString());
                            // all nodes -if not - add to result
                            ReferenceDescriptionDisplayItem displayItem = new ReferenceDescriptionDisplayItem(selectedNode, node,sessionDisplayItem);
                            result.Add(displayItem);
                        }

                    }

                }
            }


            return result;
        }
    }
}
