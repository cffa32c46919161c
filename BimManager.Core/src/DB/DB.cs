/*
 * Declares the entity classes that map, through data-annotation attributes, onto the tables named
 * in each Table attribute. They cover customers with their users, licenses and BimCircles, and
 * per-circle content such as documents, disciplines, document and space types, plus project
 * entities and spaces. Keys are integer ids, GUIDs, or two-part composites whose column sequence
 * Column(Order) fixes. Each relationship is a scalar id property beside a virtual navigation, and
 * virtual lets Entity Framework build lazy-loading proxies when that is enabled. The classes carry
 * no behaviour, so every rule they keep comes from types, nullability, defaults and attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Threading.Tasks;

namespace BimManager.Core.DB
{
    // ==================== ACCESS CONTROL ====================
    [Table("AccessControl")]
    public class AccessControl
    {
        /// <summary>
        /// Surrogate key, so this class does not stop two rows with the same UserId, BimCircleId
        /// and Role; BimCircleAdministrator instead uses the user and circle pair as its key.
        /// </summary>
        [Key]
        public int AccessControlId { get; set; }

        /// <summary>
        /// Stored as free text capped at 50 characters; no enum or lookup table constrains the
        /// value in this class.
        /// </summary>
        [Required, MaxLength(50)]
        public string Role { get; set; } // Manager, Administrator, Reader, Editor

        /// <summary>
        /// Plain integer ids beside the AppUser and BimCircle navigations; unlike AppUser.Customer
        /// or the Entity navigations, no ForeignKey attribute names them here.
        /// </summary>
        public int UserId { get; set; }
        public int BimCircleId { get; set; }

        // Navegação
        public virtual AppUser AppUser { get; set; }
        public virtual BimCircle BimCircle { get; set; }
    }

    // ==================== USER / PARTY ====================
    [Table("AppUser")]
    public class AppUser
    {
        /// <summary>
        /// Integer key for the user; the row also carries a required PartyGUID, the same type as
        /// Document's CreatedByPartyGUID and ModifiedByPartyGUID, though no navigation in these
        /// classes links them.
        /// </summary>
        [Key]
        public int UserId { get; set; }

        /// <summary>
        /// The string.Empty default keeps the value non-null on a new object, but the Required
        /// check, which by default also rejects empty strings, still applies wherever annotations
        /// are validated.
        /// </summary>
        [Required, MaxLength(200)]
        public string PasswordHash { get; set; } = string.Empty;

        [MaxLength(200)]
        public string Email { get; set; }

        /// <summary>
        /// Defaults to true, so a newly constructed user starts active unless the caller sets
        /// false.
        /// </summary>
        [Required]
        public bool IsActive { get; set; } = true;

        /// <summary>
        /// Each user has exactly one customer through this id, which the ForeignKey attribute on
        /// the Customer navigation names explicitly.
        /// </summary>
        [Required]
        public int CustomerId { get; set; }

        [Required, MaxLength(20)]
        public string PhoneNumber { get; set; } = string.Empty;

        [Required, MaxLength(200)]
        public string DisplayName { get; set; } = string.Empty;

        /// <summary>
        /// Nullable, so a user may have no clearance value; the meaning of the numbers is not
        /// defined in this class.
        /// </summary>
        public int? SecurityClearance { get; set; }

        //==================== BASE IFC ====================
        [Required]
        public Guid PartyGUID { get; set; }

        // Navegação
        [ForeignKey(nameof(CustomerId))]
        public virtual Customer Customer { get; set; }
        /// <summary>
        /// None of the collection navigations is initialised, so each is null on a new object until
        /// the context fills it or a caller assigns a collection.
        /// </summary>
        public virtual ICollection<AccessControl> AccessControls { get; set; }
        public virtual ICollection<BimCircleAdministrator> BimCircleAdministrators { get; set; }
        public virtual ICollection<RFIUser> RFIUsers { get; set; }
        public virtual ICollection<ECPGrid> ECPGridsCreated { get; set; }
    }

    // ==================== PLANS ====================
    [Table("Plan")]
    public class Plan
    {
        [Key]
        public int PlanId { get; set; }

        [Required, MaxLength(100)]
        public string PlanName { get; set; } = string.Empty;

        public int MaxStorageMB { get; set; }

        public decimal MonthlyPrice { get; set; }

        /// <summary>
        /// Both dates are non-nullable, so an unset period holds DateTime.MinValue rather than
        /// null, unlike the nullable dates on BimCircleAdministrator.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        // Navegação
        public virtual ICollection<BimCircle> BimCircles { get; set; }
    }

    // ==================== LICENSE ====================
    [Table("License")]
    public class License
    {
        [Key]
        public int LicenseId { get; set; }

        public int LicenseType { get; set; } // bim, reading, editor

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        /// <summary>
        /// The license reaches its customer only through this id; the quantities below carry no
        /// Range attribute, so zero or negative values pass annotation checks.
        /// </summary>
        public int CustomerId { get; set; }
        public int UsersQuantity { get; set; }
        public int BimCircleQuantity { get; set; }

        // Navegação
        public virtual Customer Customer { get; set; }
    }

    // ==================== CUSTOMER ====================
    [Table("Customer")]
    public class Customer
    {
        [Key]
        public int CustomerId { get; set; }

        [Required, MaxLength(100)]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Nullable link to one chosen circle, bound to DefaultBimCircle by the ForeignKey
        /// attribute and separate from the CustomerId each BimCircle holds; null means no default
        /// is set.
        /// </summary>
        public int? DefaultBimCircleId { get; set; }

        //==================== BASE IFC ====================
        public Guid? PartyGUID { get; set; }

        // Navegação
        [ForeignKey(nameof(DefaultBimCircleId))]
        public virtual BimCircle DefaultBimCircle { get; set; }
        public virtual ICollection<AppUser> AppUsers { get; set; }
        public virtual ICollection<BimCircle> BimCircles { get; set; }
        public virtual ICollection<License> Licenses { get; set; }
    }
        
    // ==================== DATA CONTAINER ====================
    [Table("BimCircle")]
    public class BimCircle
    {
        [Key]
        public int BimCircleId { get; set; }

        [Required, MaxLength(100)]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Both ids are non-nullable ints, so every circle names exactly one customer and one plan.
        /// </summary>
        public int CustomerId { get; set; }
        public int PlanId { get; set; }

        /// <summary>
        /// Defaults to true, so a new circle starts active.
        /// </summary>
        public bool IsActive { get; set; } = true;

        //==================== BASE IFC ====================
        public Guid? BimCircleGUID { get; set; }

        // Navegação
        public virtual Customer Customer { get; set; }
        public virtual Plan Plan { get; set; }
        public virtual ICollection<AccessControl> AccessControls { get; set; }
        public virtual ICollection<BimCircleAdministrator> BimCircleAdministrators { get; set; }
        public virtual ICollection<Document> Documents { get; set; }
        public virtual ICollection<Project> Projects { get; set; }
        public virtual ICollection<Discipline> Disciplines { get; set; }
        public virtual ICollection<DocumentType> DocumentTypes { get; set; }
        public virtual ICollection<SpaceType> SpaceTypes { get; set; }
        public virtual ICollection<RFI> RFIs { get; set; }
        public virtual ICollection<RFIPriority> RFIPriorities { get; set; }
        public virtual ICollection<RFIType> RFITypes { get; set; }
    }

    // ==================== BIM CIRCLE ADMINISTRATORS ====================
    [Table("BimCircleAdministrator")]
    public class BimCircleAdministrator
    {
        /// <summary>
        /// Composite key of user and circle, so a user holds at most one administrator row per
        /// circle; the dates below describe the period rather than extra rows.
        /// </summary>
        [Key, Column(Order = 0)]
        public int UserId { get; set; }

        [Key, Column(Order = 1)]
        public int BimCircleId { get; set; }

        /// <summary>
        /// Both nullable, so either end of the administration period can be left unset.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }

        // Navegação
        public virtual AppUser AppUser { get; set; }
        public virtual BimCircle BimCircle { get; set; }
    }
    //==================== DOCUMENT ====================
    [Table("DocumentStatus")]
    public class DocumentStatus
    {
        [Key]
        public int DocumentStatusId { get; set; }

        /// <summary>
        /// DocumentStatus has no collection back to Document, so documents with a given status are
        /// reached through Document.DocumentStatusId.
        /// </summary>
        [Required, MaxLength(50)]
        public string Name { get; set; } = string.Empty; //approved, reviewing, published, standard, pdf
    }
    // ==================== DOCUMENT TYPE ====================
    [Table("DocumentType")]
    public class DocumentType
    {
        [Key]
        public int DocumentTypeId { get; set; }

        [Required, MaxLength(50)]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Nullable, so a document type may exist without belonging to any circle; SpaceType does
        /// the same, while Discipline requires a circle.
        /// </summary>
        public int? BimCircleId { get; set; }

        // Navegação
        public virtual BimCircle BimCircle { get; set; }
        public virtual ICollection<Document> Documents { get; set; }
    }

    // ==================== DISCIPLINE ====================
    [Table("Discipline")]
    public class Discipline
    {
        [Key]
        public int DisciplineId { get; set; }

        /// <summary>
        /// Required circle id; Name below is Required but has no string.Empty default, so a new
        /// Discipline starts with a null Name.
        /// </summary>
        public int BimCircleId { get; set; }
        [Required, MaxLength(100)]
        public string Name { get; set; }

        [MaxLength(10)]
        public string NameAbbreviation { get; set; }


        // Navegação
        public virtual BimCircle BimCircle { get; set; }
        public virtual ICollection<Entity> Entities { get; set; }
        public virtual ICollection<Document> Documents { get; set; }
    }

    // ==================== SPACE TYPE ====================
    [Table("SpaceType")]
    public class SpaceType
    {
        [Key]
        public int SpaceTypeId { get; set; }

        [Required, MaxLength(50)]
        public string Name { get; set; }

        [MaxLength(50)]
        public string NameAbbreviation { get; set; }

        public int? BimCircleId { get; set; }

        public Guid? SystemEntryGUID { get; set; }

        // Navegação
        public virtual BimCircle BimCircle { get; set; }
        public virtual ICollection<Space> Spaces { get; set; }
    }

    // ==================== PROJECT 'Entity' TYPE ====================
    [Table("EntityStatus")]
    public class EntityStatus
    {
        [Key]
        public int EntityStatusId { get; set; }

        /// <summary>
        /// Not Required, unlike RFIStatus.Name, so a null or empty status name passes annotation
        /// checks; only the default keeps it non-null on new objects.
        /// </summary>
        [MaxLength(100)]
        public string Name { get; set; } = string.Empty;

        // Navegação
        public virtual ICollection<Entity> Entities { get; set; }
    }
    // ==================== RFI STATUS ====================
    [Table("RFIStatus")]
    public class RFIStatus
    {
        [Key]
        public int RFIStatusId { get; set; }

        [Required, MaxLength(30)]
        public string Name { get; set; } = string.Empty;

        // Navegação
        public virtual ICollection<RFI> RFIs { get; set; }
    }

    // ==================== DOCUMENT ====================
    [Table("Document")]
    public class Document
    {
        [Key]
        public Guid DocumentGUID { get; set; }

        [MaxLength(100)]
        public string Name { get; set; } = string.Empty;

        [MaxLength(200)]
        public string FileName { get; set; } = string.Empty;

        /// <summary>
        /// A bare nullable Guid with no navigation or ForeignKey, so any link to another row's
        /// DocumentGUID is held by value only.
        /// </summary>
        public Guid? PredecessorGUID { get; set; }

        [MaxLength(50)]
        public string VersionNumber { get; set; }

        [MaxLength(500)]
        public string VersionNote { get; set; }

        /// <summary>
        /// A long, so sizes beyond int's 2,147,483,647-byte limit fit; nullable, so the size can be
        /// left unset.
        /// </summary>
        public long? FileSizeBytes { get; set; }

        /// <summary>
        /// No MaxLength, so the stored content is unbounded by annotation; StoragePath below is a
        /// separate nullable field and either may be left null.
        /// </summary>
        public byte[] FileData { get; set; } // BLOB Data

        /// <summary>
        /// The only required reference on Document; type, status and discipline ids are nullable
        /// and may be left unset.
        /// </summary>
        [Required]
        public int BimCircleId { get; set; }

        public int? DocumentTypeId { get; set; }
        public int? DocumentStatusId { get; set; }
        public int? DisciplineId { get; set; }

        /// <summary>
        /// Creator and modifier are recorded as nullable party GUIDs with nullable UTC timestamps,
        /// and no navigation ties them to AppUser.PartyGUID.
        /// </summary>
        public Guid? CreatedByPartyGUID { get; set; }

        public DateTime? CreatedDateUtc { get; set; }

        public Guid? ModifiedByPartyGUID { get; set; }

        public DateTime? ModifiedDateUtc { get; set; }

        /// <summary>
        /// Defaults to true, so a newly constructed row is flagged current; nothing in this class
        /// clears the flag on another row.
        /// </summary>
        public bool IsCurrentVersion { get; set; } = true;

        [MaxLength(500)]
        public string StoragePath { get; set; }

        /// <summary>
        /// MaxLength on a byte array caps it at 50 bytes; a SHA-256 digest is 32 bytes.
        /// </summary>
        [MaxLength(50)]
        public byte[] ChecksumSHA256 { get; set; }

        [MaxLength(100)]
        public string MimeType { get; set; }

        /// <summary>
        /// Unbounded string with no format enforced here; Entity declares a field with the same
        /// name and shape.
        /// </summary>
        public string CustomData { get; set; }

        [MaxLength(500)]
        public string Description { get; set; }

        // Navegação
        [ForeignKey(nameof(BimCircleId))]
        public virtual BimCircle BimCircle { get; set; }
        public virtual DocumentType DocumentType { get; set; }
        public virtual DocumentStatus DocumentStatus { get; set; }
        public virtual Discipline Discipline { get; set; }
        public virtual ICollection<EntityDocumentEntity> EntityDocumentEntities { get; set; }
    }

    // ==================== PROJECT 'Entity' ====================
    [Table("Entity")]
    public class Entity
    {
        /// <summary>
        /// Composite key: the same EntityGUID may appear once per project, so a row is identified
        /// only by both GUIDs, as Space's EntityGUID and EntityProjectGUID pair reflects.
        /// </summary>
        [Key, Column(Order = 0)]
        public Guid EntityGUID { get; set; }

        [Key, Column(Order = 1)]
        public Guid ProjectGUID { get; set; }

        public int CategoryId { get; set; }

        [MaxLength(200)]
        public string Name { get; set; }

        [MaxLength(1000)]
        public string Description { get; set; }
        public byte[] Tag { get; set; }

        /// <summary>
        /// A single nullable GUID with no navigation or ForeignKey attribute.
        /// </summary>
        public Guid? ParentGUID { get; set; }

        /// <summary>
        /// Non-nullable, so every entity references a status; StatusUpdatedDate is nullable and
        /// nothing in this class sets it.
        /// </summary>
        public int EntityStatusId { get; set; }
        public DateTime? StatusUpdatedDate { get; set; }

        public string CustomData { get; set; }

        /// <summary>
        /// Nullable discipline; each ForeignKey attribute below names the scalar property that
        /// backs its navigation.
        /// </summary>
        public int? DisciplineId { get; set; }

        // Navegação
        [ForeignKey(nameof(EntityStatusId))]
        public virtual EntityStatus EntityStatus { get; set; }
        [ForeignKey(nameof(DisciplineId))]
        public virtual Discipline Discipline { get; set; }
        [ForeignKey(nameof(CategoryId))]
        public virtual EntityCategory EntityCategory { get; set; }
        [ForeignKey(nameof(ProjectGUID))]
        public virtual Project Project { get; set; }
        public virtual ICollection<EntityDocumentEntity> EntityDocumentEntities { get; set; }
        public virtual ICollection<EntitySpace> EntitySpaces { get; set; }
        public virtual ICollection<RFIEntity> RFIEntities { get; set; }
        public virtual ICollection<Task> Tasks { get; set; }
    }

    // ==================== PROJECT SPACES ====================
    [Table("Space")]
    public class Space
    {
        /// <summary>
        /// Single GUID key, unlike Entity; a space reaches projects through SpaceProject rows and
        /// may point at one entity.
        /// </summary>
        [Key]
        public Guid SpaceGUID { get; set; }
        [MaxLength(100)]
        public string Name { get; set; }
        [MaxLength(200)]
        public string Description { get; set; }
        [MaxLength(50)]
        public string NameAbbreviation { get; set; }

        /// <summary>
        /// Required space type, bound to the SpaceType navigation by the ForeignKey attribute.
        /// </summary>
        public int SpaceTypeId { get; set; }
        /// <summary>
        /// These two nullable GUIDs together match Entity's two-part key; no navigation is
        /// declared, so the pair is stored by value.
        /// </summary>
        public Guid? EntityGUID { get; set; }
        public Guid? EntityProjectGUID { get; set; }
        /// <summary>
        /// Nullable, so a space may have no elevation; no precision attribute is set here.
        /// </summary>
        public decimal? Elevation { get; set; }
        public Guid? SystemEntryGUID { get; set; }

        [ForeignKey(nameof(SpaceTypeId))]
        public virtual SpaceType SpaceType { get; set; }

        public virtual ICollection<SpaceProject> SpaceProjects { get; set; }
    }

    // ==================== PROJECT SPACE RELATIONSHIP ====================
    [Table("SpaceProject")]
    public class SpaceProject
    {
        /// <summary>
        /// Join row keyed by the space and project pair, so each combination is stored once;
        /// Space.SpaceProjects lists these rows from the space side.
        /// </summary>
        [Key, Column(Order = 0)]
        public Guid SpaceGUID { get; set; }

        [Key, Column(Order = 1)]
        public Guid ProjectGUID { get; set; }
        public virtual Space Space { get; set; }
        public virtual Project Project { get; set; }
    }
}
