using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("Task")]
    public class Task
    {
        /// <summary>
        /// Links a BIM Manager entity and project to a task on a time line.
        /// </summary>
        [Key]
        public Guid TaskGUID { get; set; }
        /// <summary>
        /// GUID del Entity de BIMManager
        /// </summary>
        public Guid EntityGUID { get; set; }
        /// <summary>
        /// GUID del proyecto de BIM Manager. 
        /// Además es el nodo contenedor en el .mpp
        /// </summary>
        public Guid ProjectGUID { get; set; }
        /// <summary>
        /// GUID de la línea temporal, donde se encuentana las tareas
        /// </summary>
        public Guid TimeLineGUID { get; set; }

        /// <summary>
        /// UID de la tarea asociada desde MsProject de la entidad
        /// </summary>
        public Guid? MsProjectTASK_UID { get; set; }

        // Relaciones de navegación
        public virtual Entity Entity { get; set; }

        /// <summary>
        /// Project and TimeLine navigations bind by EF convention to ProjectGUID and TimeLineGUID.
        /// </summary>
        public virtual Project Project { get; set; }

        public virtual TimeLine TimeLine { get; set; }
    }
}
