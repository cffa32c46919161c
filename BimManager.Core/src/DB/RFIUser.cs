using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    /// <summary>
    /// Users taking part in an RFI, with one role each; a user cannot appear twice on the same RFI.
    /// </summary>
    [Table("RFIUser")]
    public class RFIUser
    {
        // Clave compuesta: RFIGUID + UserId
        [Key, Column(Order = 0)]
        public Guid RFIGUID { get; set; }

        [Key, Column(Order = 1)]
        public int UserId { get; set; }

        // Navegación al RFI accediendo a este array de RFIs
        public virtual RFI RFI { get; set; }
        
        // Navegación al AppUser accediendo a este array de AppUsers
        public virtual AppUser AppUser { get; set; }

        /// <summary>
        /// Role text is limited to 20 characters and must not be null.
        /// </summary>
        [MaxLength(20), Required]
        public string Role { get; set; } = string.Empty;
    }
}
