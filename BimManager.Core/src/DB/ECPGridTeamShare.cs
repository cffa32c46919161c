using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB;

/// <summary>
/// A grid shared with a team; a grid is shared with a team once.
/// </summary>
[Table("ECPGridTeamShare")]
public class ECPGridTeamShare
{
    [Key, Column(Order = 0)]
    public long GridId { get; set; }
    [Key, Column(Order = 1)]
    public int TeamId { get; set; }

    [ForeignKey(nameof(GridId))]
    public virtual ECPGrid Grid { get; set; }
    [ForeignKey(nameof(TeamId))]
    public virtual Team Team { get; set; }
}
