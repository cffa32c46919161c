using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB;

/// <summary>
/// One property of a template, with its data type.
/// </summary>
[Table("ECPTemplateProperty")]
public class ECPTemplateProperty
{
    [Key]
    public long TemplatePropertyId { get; set; }
    public long TemplateId { get; set; }
    public int ECPDataTypeId { get; set; }

    [ForeignKey(nameof(TemplateId))]
    public virtual ECPTemplate Template { get; set; }
    [ForeignKey(nameof(ECPDataTypeId))]
    public virtual ECPDataType ECPDataType { get; set; }
}
