/*
 * Maps the ECPSummaryType table: an integer key and a name of up to 20 characters, with no
 * navigation properties.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB;

[Table("ECPSummaryType")]
public class ECPSummaryType
{
    [Key]
    public int SummaryTypeId { get; set; }
    [MaxLength(20)]
    public string Name { get; set; }
}
