using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    /// <summary>
    /// Saved scene snapshots of a project; several rows per project, told apart by UploadDate.
    /// </summary>
    [Table("ProjectScene")]
    public class ProjectScene
    {
        /// <summary>
        /// Integer identity key; order of rows does not imply upload order, so sort by UploadDate.
        /// </summary>
        [Key]
        public int ProjectSceneId { get; set; }
        //ligado con P.proyecto
        public Guid ProjectGUID { get; set; }
        //cuando se guardó la escena
        public DateTime UploadDate { get; set; }
        //seralizado en el servidor con Orchestrator ----> FinalScene
        public byte[] SerializedScene { get; set; }
        //Navigation property para que EF te cargue el proyecto asociado cuando lo necesites relaciona "ProjectGUID"
        public virtual Project Project{ get; set; }
    }
}
