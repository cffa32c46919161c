using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB;

/// <summary>
/// Catalogue of grid states; IsActive lets a status be retired without deleting rows that still use
/// it.
/// </summary>
[Table("ECPGridStatus")]
public class ECPGridStatus
{
    [Key]
    public int StatusId { get; set; }
    [MaxLength(50)]
    public string Name { get; set; }

    public bool IsActive { get; set; }

    //navis
    //buscar con este estado todas las rejillas que lo usan
    public virtual ICollection<ECPGrid> ECPGrids{ get; set; }
}
