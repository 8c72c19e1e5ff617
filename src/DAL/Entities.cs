/*
 * Plain entity classes, one per DbSet of the same name in MireTecContext, with no attributes. Keys
 * are the int Id (RoleId and MenuId on Role and Menu, a string Id on Config), and each
 * relationship is declared in OnModelCreating on an int? column. Almost every column is nullable,
 * so readers compare flags as "== true" or "!= true" and treat null as false. The DateCreate,
 * CreateBy, DateUpdate and UpdateBy columns have no configured default, so whoever saves a row
 * must set them.
 */
using System;
using System.Collections.Generic;

namespace MireTec.DAL
{
    // The site's tables. Navigation properties are filled by the repositories (no lazy loading).
    public partial class Category
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Sort has its own meaning, separate from Orther below; a row can carry either one, both
        /// or neither.
        /// </summary>
        public int? Sort { get; set; }
        // The order of the category among the classified-ad categories; null keeps it out.
        public int? Orther { get; set; }
        public bool? Active { get; set; }
        public DateTime? DateCreate { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? DateUpdate { get; set; }
        public int? UpdateBy { get; set; }
    }

    public partial class Product
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DomainName { get; set; }
        /// <summary>
        /// Type is the foreign key to ProductType.Id, configured in the context. It is the key that
        /// ProductType.Products is loaded through.
        /// </summary>
        public int? Type { get; set; }
        public int? IdCategory { get; set; }
        /// <summary>
        /// IdCustomer is the int Customer.Id, not the string Customer.IdCustomer. It is the key
        /// that Customer.Products is loaded through.
        /// </summary>
        public int? IdCustomer { get; set; }
        public int? ProvinceId { get; set; }
        public int? SourceTypeId { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public double? Price { get; set; }
        public double? AuctionPrice { get; set; }
        public int? Age { get; set; }
        public int? BackLink { get; set; }
        public double? BounceRate { get; set; }
        public int? GooglePageRank { get; set; }
        public int? AlexaPageRank { get; set; }
        public int? Viewer { get; set; }
        public int? Sort { get; set; }
        public bool? Active { get; set; }
        public bool? TopType { get; set; }
        public bool? IsVip { get; set; }
        public bool? IsHot { get; set; }
        public bool? IsView { get; set; }
        /// <summary>
        /// IsDeleted is a soft-delete flag. The product lists skip rows where it is true, a null
        /// counts as not deleted, and the database default is false.
        /// </summary>
        public bool? IsDeleted { get; set; }
        /// <summary>
        /// Each of TopType, IsVip and IsHot has its own ReDay/ExDay pair of dates. These are plain
        /// columns, and nothing here ties them to the flags.
        /// </summary>
        public DateTime? TopTypeReDay { get; set; }
        public DateTime? TopTypeExDay { get; set; }
        public DateTime? VipReDay { get; set; }
        public DateTime? VipExDay { get; set; }
        public DateTime? HotReDay { get; set; }
        public DateTime? HotExDay { get; set; }
        public DateTime? OrderExpiredDate { get; set; }
        public DateTime? ExpDate { get; set; }
        public bool? IsNew { get; set; }
        public DateTime? DateCreate { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? DateUpdate { get; set; }
        public int? UpdateBy { get; set; }
    }

    public partial class ProductType
    {
        // For-sale domains are product type 1.
        public const int TenMienRaoBan = 1;
        public int Id { get; set; }
        public string Name { get; set; }
        public bool? Active { get; set; }
        public DateTime? DateCreate { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? DateUpdate { get; set; }
        public int? UpdateBy { get; set; }
        /// <summary>
        /// Products is filled only where a query includes it (ProductTypeRepository), and then it
        /// holds soft-deleted products too.
        /// </summary>
        public virtual ICollection<Product> Products { get; set; }
    }

    public partial class ProductImage
    {
        public int Id { get; set; }
        /// <summary>
        /// IdProduct is a plain column with no configured relationship, so images are found by
        /// filtering on it.
        /// </summary>
        public int? IdProduct { get; set; }
        public string Image { get; set; }
        public bool? Active { get; set; }
        public bool? Avatar { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
    }

    public partial class SourceType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public partial class Province
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public partial class User
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string PhoneNo { get; set; }
        public string Company { get; set; }
        public int? RoleId { get; set; }
        public bool? IsActive { get; set; }
        public string LanguageAbbreviation { get; set; }
        public int? UserState { get; set; }
        public DateTime? OnlineAt { get; set; }
        public DateTime? LastOnlineAt { get; set; }
        public DateTime? DateCreate { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? DateUpdate { get; set; }
        public int? UpdateBy { get; set; }
    }

    public partial class Role
    {
        public int RoleId { get; set; }
        public string Name { get; set; }
    }

    public partial class RoleMenu
    {
        public int Id { get; set; }
        public int RoleId { get; set; }
        public int MenuId { get; set; }
    }

    public partial class Menu
    {
        public int MenuId { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string Icon { get; set; }
        public int? ParentId { get; set; }
        public int? MenuType { get; set; }
        public bool? IsMenu { get; set; }
        public int? ShowOrder { get; set; }
    }

    public partial class Customer
    {
        public int Id { get; set; }
        /// <summary>
        /// IdCustomer is the string code that the activation link carries.
        /// CustomerController.Active treats an empty code as matching no one.
        /// </summary>
        public string IdCustomer { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Provider { get; set; }
        public string ProviderUserId { get; set; }
        /// <summary>
        /// Active false together with a null DateJoin marks a customer who is not yet activated.
        /// Activation sets both at once.
        /// </summary>
        public bool? Active { get; set; }
        public DateTime? DateJoin { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
        /// <summary>
        /// Products holds the rows whose Product.IdCustomer equals this Id. It is loaded by
        /// CustomerRepository, soft-deleted rows included.
        /// </summary>
        public virtual ICollection<Product> Products { get; set; }
    }

    public partial class Config
    {
        /// <summary>
        /// The key is a string set by the caller, so each setting is found by its name.
        /// </summary>
        public string Id { get; set; }
        public string Value { get; set; }
    }

    public partial class ImageConfig
    {
        public int Id { get; set; }
        /// <summary>
        /// Module and Key select a size for Command.SaveImage, which reads the Key values "large",
        /// "thumb" and "medium". A null or non-positive Width or Height keeps the uploaded image's
        /// own size.
        /// </summary>
        public string Module { get; set; }
        public string Key { get; set; }
        public int? Width { get; set; }
        public int? Height { get; set; }
    }

    public partial class Module
    {
        /// <summary>
        /// The context marks this Id as never generated, so an insert must set it.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
    }

    public partial class News
    {
        public int Id { get; set; }
        public int? IdCategory { get; set; }
        public string Name { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public string AttachedFile { get; set; }
        public bool? Active { get; set; }
        public bool? IsHot { get; set; }
        public DateTime? DateCreate { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? DateUpdate { get; set; }
        public int? UpdateBy { get; set; }
        /// <summary>
        /// NewsCategory is reached through IdCategory and loaded by every NewsRepository query.
        /// </summary>
        public virtual NewsCategory NewsCategory { get; set; }
    }

    public partial class NewsCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// IdParent points at another NewsCategory. A null means the category has no parent.
        /// </summary>
        public int? IdParent { get; set; }
        public int? Sort { get; set; }
        public bool? Active { get; set; }
        /// <summary>
        /// Children are the categories whose IdParent is this Id.
        /// </summary>
        public virtual ICollection<NewsCategory> Children { get; set; }
    }

    public partial class SliderPartner
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Caption { get; set; }
        public string Image { get; set; }
        public string Link { get; set; }
        public int? Position { get; set; }
        /// <summary>
        /// Type defaults to 2 in the database when an insert leaves it null.
        /// </summary>
        public int? Type { get; set; }
        public bool? Active { get; set; }
        public DateTime? DatePost { get; set; }
        public DateTime? DateExpire { get; set; }
        public DateTime? DateCreate { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? DateUpdate { get; set; }
        public int? UpdateBy { get; set; }
    }

    public partial class Visitor
    {
        public int Id { get; set; }
        /// <summary>
        /// Each visit is one row holding only its time. Counts come from loading the rows.
        /// </summary>
        public DateTime? Time { get; set; }
    }

    public partial class DomainWarehouse
    {
        public int Id { get; set; }
        public string DomainName { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// Type holds a DomainType value: 1 NewReg, 2 ExpiredDomain, 3 FreeDomain.
        /// </summary>
        public int? Type { get; set; }
        public int? Week { get; set; }
        public DateTime? RegisterDate { get; set; }
        public DateTime? ExpiredDate { get; set; }
        public DateTime? DateCreate { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? DateUpdate { get; set; }
        public int? UpdateBy { get; set; }
    }

    public partial class OrderDomainList
    {
        public int Id { get; set; }
        public int? IdProduct { get; set; }
        public int? IdCustomer { get; set; }
        public DateTime? RegOrder { get; set; }
        public double? OrderPrice { get; set; }
        /// <summary>
        /// Customer is reached through IdCustomer and loaded with the order by
        /// OrderDomainListRepository.
        /// </summary>
        public virtual Customer Customer { get; set; }
    }
}
