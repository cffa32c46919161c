using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB;

/// <summary>
/// Property grid built from a template, created by a user for a party, with a status.
/// </summary>
[Table("ECPGrid")]
public class ECPGrid
{
    [Key]
    public long GridId { get; set; }
    public long TemplateId { get; set; }
    public int StatusId { get; set; }
    public Guid PartyGUID { get; set; }
    public int CreatedByUserId { get; set; }

    [ForeignKey(nameof(TemplateId))]
    public virtual ECPTemplate Template { get; set; }
    [ForeignKey(nameof(StatusId))]
    public virtual ECPGridStatus Status { get; set; }
    [ForeignKey(nameof(PartyGUID))]
    public virtual Party Party { get; set; }
    [ForeignKey(nameof(CreatedByUserId))]
    public virtual AppUser CreatedByUser { get; set; }
}
