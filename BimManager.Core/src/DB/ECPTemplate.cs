/*
 * Maps the ECPTemplate table, a template owned by one AppUser through OwnerUserId that holds
 * ECPTemplateProperty rows and is linked to ECPGrid rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB;

[Table("ECPTemplate")]
public class ECPTemplate
{
    [Key]
    public long TemplateId { get; set; }
    /// <summary>
    /// TemplateGuid is kept beside the long key TemplateId.
    /// </summary>
    public Guid    TemplateGuid { get; set; }
    public int OwnerUserId { get; set; }
    [MaxLength(120)]
    public string  Name         { get; set; }
    /// <summary>
    /// A single byte, so it holds values 0 to 255; the class gives them no meaning.
    /// </summary>
    public byte  Visibility     { get; set; }
    public DateTime CreatedUtc  { get; set; }

    /// <summary>
    /// Both entry GUIDs are nullable, so a template can be stored without either.
    /// </summary>
    public Guid? SystemEntryGUID { get; set; }
    public Guid? EntryGUID { get; set; }

    //relaciona Template con AppUser
    public virtual AppUser OwnerUser {get; set;}

    //relaciona TemplateProperties con Template
    public virtual ICollection<ECPTemplateProperty> ECPTemplateProperties { get; set; }
    public virtual ICollection<ECPGrid> ECPGrids { get; set; }
}
