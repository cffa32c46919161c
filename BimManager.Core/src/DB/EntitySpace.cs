/*
 * Maps EntitySpace, which joins an Entity in a project to a Space.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("EntitySpace")]
    public class EntitySpace
    {
        /// <summary>
        /// With four key columns in Order 0 to 3, the same entity, project and space may repeat
        /// once for each SpaceTypeId.
        /// </summary>
        [Key, Column(Order = 0)]
        public Guid EntityGUID { get; set; }
        [Key, Column(Order = 1)] 
        public Guid ProjectGUID { get; set; }
        [Key, Column(Order = 2)] 
        public Guid SpaceGUID  { get; set; }
        [Key,Column(Order = 3)] 
        public int SpaceTypeId { get; set; }

        public virtual Entity Entity { get; set; }
        public virtual Space Space { get; set; }
    }
}
