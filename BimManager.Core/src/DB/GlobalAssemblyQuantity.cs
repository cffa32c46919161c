/*
 * Maps GlobalAssemblyQuantity, where each row is one named, dated version of the quantities for a
 * GlobalAssembly, keyed by an integer QuantityVersionId and pointing back through
 * GlobalEntityGUID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("GlobalAssemblyQuantity")]
    public class GlobalAssemblyQuantity
    {
        [Key]
        public int QuantityVersionId { get; set; }
        public Guid? VersionPartyGUID { get; set; }
        public string VersionName { get; set; }
        public string VersionDescription { get; set; }
        public Guid? SystemEntryGUID { get; set; }

        public DateTime VersionDateUtc { get; set; }
        public Guid GlobalEntityGUID { get; set; }
        [MaxLength(45)] 
        public string OriginalUniqueId { get; set; }
        public Guid? ProjectGUID { get; set; }
        /// <summary>
        /// Every measure is nullable, so a version may record only some of them; Volume and Weight
        /// are decimal, while the others are whole numbers.
        /// </summary>
        public int? Count { get; set; }
        public int? Length { get; set; }
        public int? Width { get; set; }
        public int? Height { get; set; }
        public int? Area { get; set; }
        public decimal? Volume { get; set; }
        public int? Perimeter { get; set; }
        public decimal? Weight { get; set; }

        public virtual GlobalAssembly GlobalAssembly { get; set; }
    }
}
