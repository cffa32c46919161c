using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    /// <summary>
    /// A schedule stored as the serialized project file plus the tasks linked to it.
    /// </summary>
    [Table("TimeLine")]
    public class TimeLine
    {
        [Key]public Guid TimeLineGUID { get; set; }
        /// <summary>
        /// UID interno de Project en el archivo MPP (proyecto que generó el MPP).
        /// </summary>
        public Guid? MsProjectPROJ_UID { get; set; }

        /// <summary>
        /// Archivo MPP serializado en bytes.
        /// </summary>
        public byte[] SerializedFile { get; set; }

        // Relaciones de navegación
        public virtual ICollection<Task> Tasks { get; set; }
    }
}
