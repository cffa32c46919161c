/*
 * Maps the ECPDataType table, a short-named catalog row that ECPTemplateProperty rows reference
 * and that lists them back.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB;

[Table("ECPDataType")]//para relacionar con ECPTemplateProperty
public class ECPDataType
{
    [Key]
    public int    ECPDataTypeId   { get; set; }
    /// <summary>
    /// Name has no Required attribute, so it may be null, and is capped at 20 characters.
    /// </summary>
    [MaxLength(20)]
    public string Name        { get; set; }

    public virtual ICollection<ECPTemplateProperty> ECPTemplateProperties { get; set; }
}
