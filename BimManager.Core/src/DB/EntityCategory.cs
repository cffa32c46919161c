/*
 * Maps the EntityCategory table, a category with a required name and a TargetTable string,
 * together with the Entity rows in it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("EntityCategory")]
    public class EntityCategory
    {
        [Key] public int CategoryId { get; set; }//es el revitcategory id

        public virtual ICollection<Entity> Entities { get; set; }

        [MaxLength(50), Required] public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Both strings start empty, and Required rejects an empty string during DataAnnotations
        /// validation, so a value must be set before validating.
        /// </summary>
        [MaxLength(128), Required] public string TargetTable { get; set; } = string.Empty;
    }
}
