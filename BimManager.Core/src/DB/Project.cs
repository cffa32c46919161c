using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    // CORE → solo datos del proyecto y de Revit

    [Table("Project")]
    public class Project
    {
        /// <summary>
        /// Project row holding only core data and values read from the Revit file.
        /// </summary>
        [Key] public Guid ProjectGUID { get; set; }
        public int ProjectOriginId { get; set; }
        public int ProjectTypeId { get; set; }
        public int ProjectStatusId { get; set; }
        /// <summary>
        /// Not nullable: every project must belong to exactly one BIM circle.
        /// </summary>
        public int BimCircleId { get; set; }// circulo BIM al que pertenece el proyecto indispensable para el circulo BIM

        [MaxLength(200)] public string BuildingName { get; set; }
        [MaxLength(200)] public string ClientName { get; set; }

        // ----- Propiedades derivadas de Revit (opcionales)-----
        public Guid? RevitProject_Document_CreationGUID { get; set; }
        /// <summary>
        /// All RevitProject_ columns are nullable so a project can exist without a Revit source.
        /// </summary>
        public int? RevitProject_NumberOfSaves { get; set; }
        public DateTime? RevitProject_CreationTimeUtc { get; set; }
        public DateTime? RevitProject_LastWriteTimeUtc { get; set; }
        [MaxLength(200)] public string RevitProject_BuildingName { get; set; }
        [MaxLength(200)] public string RevitProject_ClientName { get; set; }
        [MaxLength(200)] public string RevitProject_Name { get; set; }
        [MaxLength(50)] public string RevitProject_Number { get; set; }
        public DateTime? RevitProject_ForgeCreationTimeUtc { get; set; }
        public DateTime? RevitProject_ForgeLastWriteTimeUtc { get; set; }
        public Guid? RevitProject_Document_WorksharingCentralGUID { get; set; }
        public Guid? RevitProject_Document_ProjectInformation_Document_CreationGUID { get; set; }
        public Guid? RevitProject_Document_ProjectInformation_VersionGuid { get; set; }

        /// <summary>Cualquier extra que aún no tenga columna propia.</summary>
        public string CustomData { get; set; }//json con propiedades personalizadas
        /// <summary>
        /// Text key identifying the source Revit file; compare against it when re-importing the
        /// same file.
        /// </summary>
        public string SourceIdentificationKeys { get; set; }//identificador del archivo de revit del que se extrajo esta información
        // navegación
        [ForeignKey(nameof(BimCircleId))]
        public virtual BimCircle BimCircle { get; set; }
        /// <summary>
        /// These navigations rely on EF conventions pairing them with ProjectOriginId,
        /// ProjectTypeId and ProjectStatusId.
        /// </summary>
        public virtual ProjectOrigin ProjectOrigin { get; set; }
        public virtual ProjectType ProjectType { get; set; }
        public virtual ProjectStatus ProjectStatus { get; set; }
        public virtual ICollection<Entity> Entities { get; set; }
        public virtual ICollection<ProjectScene> ProjectScenes { get; set; }

        // se le puede cambiar el nombre al usuario, relacionados con la BDD y por eso no puede llegar a nulo
        [MaxLength(100)] public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to an empty string so the user-editable name and number are never saved as
        /// null.
        /// </summary>
        [MaxLength(50)] public string Number { get; set; } = string.Empty;
    }

    // Catálogos
    [Table("ProjectType")]
    public class ProjectType
    {
        /// <summary>
        /// Lookup catalogue of project types; Name defaults to empty rather than null.
        /// </summary>
        [Key] public int ProjectTypeId { get; set; }
        public virtual ICollection<Project> Projects { get; set; }
        [MaxLength(50)] public string Name { get; set; } = string.Empty;
    }
    [Table("ProjectStatus")]
    public class ProjectStatus
    {
        [Key] public int ProjectStatusId { get; set; }
        public virtual ICollection<Project> Projects { get; set; }
        [MaxLength(50)] public string Name { get; set; } = string.Empty;
    }
    [Table("ProjectOrigin")]
    public class ProjectOrigin
    {
        [Key] public int ProjectOriginId { get; set; }
        public virtual ICollection<Project> Projects { get; set; }
        [MaxLength(50)] public string Name { get; set; } = string.Empty;
    }
}
