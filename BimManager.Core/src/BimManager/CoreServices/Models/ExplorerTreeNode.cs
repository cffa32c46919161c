/*
 * A tree node with a display name, an optional image, and a Guid whose optional ParentGuid links
 * it to its parent node.
 */
using System;
using System.Windows.Media;


namespace BimManager.CoreServices.Models
{
    public class ExplorerTreeNode
   {
        public string Name { get; set; }

        public Guid Guid { get; set; }
        public Guid? ParentGuid { get; set; }

        /// <summary>
        /// Tree Explorer Image
        /// </summary>
        public ImageSource? Image { get; set; }
    }
}
