/*
 * Data access in which each repository wraps one DbSet of the shared context. Derived classes
 * expose named methods built on the protected Find, Insert, Update and Delete. The required order
 * is: change through any repository, then call Save. Until Save runs, changes exist only in the
 * context's change tracker. Methods that call Include load that navigation with the rows in the
 * same query.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace MireTec.DAL
{
    /// <summary>
    /// Shared work of the repositories. Every repository of one UnitOfWork holds the same
    /// context, so a Save through any of them writes all pending changes. Lists come back in
    /// memory, since callers filter them with the site's own string helpers.
    /// </summary>
    public abstract class Repository<T> where T : class
    {
        /// <summary>
        /// The repository only uses the context. Disposing it is left to whoever created it.
        /// </summary>
        protected readonly MireTecContext context;

        protected Repository(MireTecContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Each read gives a new query. Nothing runs against the database until ToList,
        /// FirstOrDefault or SingleOrDefault.
        /// </summary>
        protected IQueryable<T> Set { get { return context.Set<T>(); } }

        /// <summary>
        /// Find returns an entity already tracked by this context without a query; otherwise it
        /// loads the row, or returns null if there is none. The id must match the key's type: an
        /// int for most tables, a string for Config.
        /// </summary>
        protected T Find(object id)
        {
            return context.Set<T>().Find(id);
        }

        /// <summary>
        /// The entity is marked Added. A generated key is filled in only after Save.
        /// </summary>
        protected void Insert(T entity)
        {
            context.Set<T>().Add(entity);
        }

        // An object bound from a form stands for a row that this context may already track: its
        // values go to the tracked row.
        protected void Update(T entity)
        {
            var entry = context.Entry(entity);
            // An entity this context already tracks has its changes recorded already, so there is
            // nothing to do.
            if (entry.State != EntityState.Detached) return;
            // The key values are read from the unattached object in the order of the primary key,
            // so a key of several columns works too.
            var key = context.Model.FindEntityType(typeof(T)).FindPrimaryKey().Properties
                .Select(p => entry.Property(p.Name).CurrentValue).ToArray();
            // Find checks the tracker first and then the database. For a row that exists, tracked
            // is therefore the loaded or already tracked copy, and is null only when no row has
            // that key.
            var tracked = context.Set<T>().Find(key);
            // With no row, the object itself is attached. EF Core marks it Added if its generated
            // key is unset and Modified otherwise. With a row, SetValues copies every scalar
            // property by name, nulls included, and only values that differ become modified.
            // Example: a tracked Product with Name "a" and a bound copy with Name "b" and Price
            // null leaves Name "b" and Price null on the tracked row. Navigation properties are
            // not copied.
            if (tracked == null) context.Set<T>().Update(entity);
            else context.Entry(tracked).CurrentValues.SetValues(entity);
        }

        /// <summary>
        /// The row is loaded, from the tracker or the database, before removal. An id with no row
        /// does nothing.
        /// </summary>
        protected void Delete(object id)
        {
            var entity = Find(id);
            // This is a real delete of the row. Products hidden through IsDeleted are a separate
            // flag that the caller sets.
            if (entity != null) context.Set<T>().Remove(entity);
        }

        public void Save()
        {
            // SaveChanges writes every pending change of the shared context in one call, and its
            // exceptions reach the caller.
            context.SaveChanges();
        }
    }

    public class CategoryRepository : Repository<Category>
    {
        public CategoryRepository(MireTecContext context) : base(context) { }
        public IEnumerable<Category> GetCategories() { return Set.ToList(); }
        public Category GetCategoryByID(int id) { return Find(id); }
    }

    public class ProductRepository : Repository<Product>
    {
        public ProductRepository(MireTecContext context) : base(context) { }
        // Soft-deleted products are left out of every list.
        public IEnumerable<Product> GetProducts() { return Set.Where(p => p.IsDeleted != true).ToList(); }
        /// <summary>
        /// "!= true" keeps rows whose IsDeleted is null as well as false.
        /// </summary>
        public IEnumerable<Product> GetProducts(int cateId) { return Set.Where(p => p.IsDeleted != true && p.IdCategory == cateId).ToList(); }
        /// <summary>
        /// Find applies no IsDeleted filter, so a soft-deleted product is still returned by id.
        /// </summary>
        public Product GetProductByID(int id) { return Find(id); }
        public void InsertProduct(Product product) { Insert(product); }
        public void UpdateProduct(Product product) { Update(product); }
        public void DeleteProduct(int id) { Delete(id); }
    }

    public class ProductTypeRepository : Repository<ProductType>
    {
        public ProductTypeRepository(MireTecContext context) : base(context) { }
        /// <summary>
        /// Include loads every product of each type, soft-deleted ones too, since the IsDeleted
        /// filter of GetProducts is not applied here.
        /// </summary>
        public IEnumerable<ProductType> GetProductTypes() { return Set.Include(t => t.Products).ToList(); }
        /// <summary>
        /// SingleOrDefault gives null for an unknown id. There is at most one row, since Id is the
        /// key.
        /// </summary>
        public ProductType GetProductTypeById(int id) { return Set.Include(t => t.Products).SingleOrDefault(t => t.Id == id); }
        public void InsertProductType(ProductType productType) { Insert(productType); }
        public void UpdateProductType(ProductType productType) { Update(productType); }
        public void DeleteProductType(int id) { Delete(id); }
    }

    public class ProductImageRepository : Repository<ProductImage>
    {
        public ProductImageRepository(MireTecContext context) : base(context) { }
        public IEnumerable<ProductImage> GetProductImagesByProductId(int productId) { return Set.Where(i => i.IdProduct == productId).ToList(); }
        public ProductImage GetProductImageByID(int id) { return Find(id); }
        public void InsertProductImage(ProductImage image) { Insert(image); }
        public void UpdateProductImage(ProductImage image) { Update(image); }
        public void DeleteProductImage(int id) { Delete(id); }
        /// <summary>
        /// The images are marked Deleted and go at Save. Their files on disk are not touched;
        /// Command.DeleteImage removes those.
        /// </summary>
        public void DeleteProductImage(IEnumerable<ProductImage> images) { context.ProductImage.RemoveRange(images); }
    }

    public class SourceTypeRepository : Repository<SourceType>
    {
        public SourceTypeRepository(MireTecContext context) : base(context) { }
        public IEnumerable<SourceType> GetSourceTypes() { return Set.ToList(); }
    }

    public class ProvinceRepository : Repository<Province>
    {
        public ProvinceRepository(MireTecContext context) : base(context) { }
        public IEnumerable<Province> GetProvinces() { return Set.ToList(); }
    }

    public class UserRepository : Repository<User>
    {
        public UserRepository(MireTecContext context) : base(context) { }
        public IEnumerable<User> GetUsers() { return Set.ToList(); }
        public IEnumerable<User> GetUsers(int roleId) { return Set.Where(u => u.RoleId == roleId).ToList(); }
        public User GetUserByID(int id) { return Find(id); }
        /// <summary>
        /// This returns the first match in no defined order if several users share an email.
        /// PostgreSQL's "=" compares case-sensitively.
        /// </summary>
        public User GetUserByEmail(string email) { return Set.FirstOrDefault(u => u.Email == email); }
        /// <summary>
        /// Username lookup works the same way as the email lookup: the first match, compared
        /// case-sensitively.
        /// </summary>
        public User GetUserByUsername(string username) { return Set.FirstOrDefault(u => u.Username == username); }
        public void InsertUser(User user) { Insert(user); }
        public void UpdateUser(User user) { Update(user); }
        public void DeleteUser(int id) { Delete(id); }
    }

    public class RoleRepository : Repository<Role>
    {
        public RoleRepository(MireTecContext context) : base(context) { }
        public IEnumerable<Role> GetRoles() { return Set.ToList(); }
        public Role GetRoleByID(int id) { return Find(id); }
    }

    public class RoleMenuRepository : Repository<RoleMenu>
    {
        public RoleMenuRepository(MireTecContext context) : base(context) { }
        /// <summary>
        /// These are the menu links of one role. Menus are matched to them by MenuId in memory.
        /// </summary>
        public IEnumerable<RoleMenu> GetRoleMenus(int roleId) { return Set.Where(r => r.RoleId == roleId).ToList(); }
    }

    public class MenuRepository : Repository<Menu>
    {
        public MenuRepository(MireTecContext context) : base(context) { }
        public IEnumerable<Menu> GetMenus() { return Set.ToList(); }
    }

    public class CustomerRepository : Repository<Customer>
    {
        public CustomerRepository(MireTecContext context) : base(context) { }
        /// <summary>
        /// This loads every customer with all their products, soft-deleted ones included. A lookup
        /// such as the activation code then filters in memory.
        /// </summary>
        public IEnumerable<Customer> GetCustomers() { return Set.Include(c => c.Products).ToList(); }
        public Customer GetCustomerByID(int id) { return Set.Include(c => c.Products).SingleOrDefault(c => c.Id == id); }
        public void InsertCustomer(Customer customer) { Insert(customer); }
        public void UpdateCustomer(Customer customer) { Update(customer); }
        public void DeleteCustomer(int id) { Delete(id); }
    }

    public class ConfigRepository : Repository<Config>
    {
        public ConfigRepository(MireTecContext context) : base(context) { }
        public IEnumerable<Config> GetConfigs() { return Set.ToList(); }
        public void UpdateConfig(Config config) { Update(config); }
        public void UpdateConfig(IEnumerable<Config> configs)
        {
            // Each config is merged on its own through Update. All of them are written together by
            // a single Save.
            foreach (var config in configs) Update(config);
        }
    }

    public class ImageConfigRepository : Repository<ImageConfig>
    {
        public ImageConfigRepository(MireTecContext context) : base(context) { }
        /// <summary>
        /// This returns the rows of every module. SaveImage keeps the rows of one module in memory.
        /// </summary>
        public IEnumerable<ImageConfig> GetImageConfigs() { return Set.ToList(); }
        public ImageConfig GetImageConfigByID(int id) { return Find(id); }
        public void UpdateImageConfig(ImageConfig imageConfig) { Update(imageConfig); }
    }

    public class ModuleRepository : Repository<Module>
    {
        public ModuleRepository(MireTecContext context) : base(context) { }
        public Module GetModuleByID(int id) { return Find(id); }
        public void InsertModule(Module module) { Insert(module); }
        /// <summary>
        /// Update finds the row by the caller-set Id. An Id with no row is attached instead, since
        /// Module keys are never generated.
        /// </summary>
        public void UpdateModule(Module module) { Update(module); }
    }

    public class NewsRepository : Repository<News>
    {
        public NewsRepository(MireTecContext context) : base(context) { }
        public IEnumerable<News> GetNews() { return Set.Include(n => n.NewsCategory).ToList(); }
        public IEnumerable<News> GetNews(int cateId) { return Set.Include(n => n.NewsCategory).Where(n => n.IdCategory == cateId).ToList(); }
        /// <summary>
        /// SingleOrDefault gives null for an unknown id; NewsCategory is loaded with the news item.
        /// </summary>
        public News GetNewsByID(int id) { return Set.Include(n => n.NewsCategory).SingleOrDefault(n => n.Id == id); }
        public void InsertNews(News news) { Insert(news); }
        public void UpdateNews(News news) { Update(news); }
        public void DeleteNews(int id) { Delete(id); }
    }

    public class NewsCategoryRepository : Repository<NewsCategory>
    {
        public NewsCategoryRepository(MireTecContext context) : base(context) { }
        /// <summary>
        /// Because all categories load into one context, EF links Children at every depth, and root
        /// categories have a null IdParent.
        /// </summary>
        public IEnumerable<NewsCategory> GetNewsCategories() { return Set.Include(c => c.Children).ToList(); }
    }

    public class SliderPartnerRepository : Repository<SliderPartner>
    {
        public SliderPartnerRepository(MireTecContext context) : base(context) { }
        public IEnumerable<SliderPartner> GetSliderPartners() { return Set.ToList(); }
        public SliderPartner GetSliderPartnerByID(int id) { return Find(id); }
        public void InsertSliderPartner(SliderPartner sliderPartner) { Insert(sliderPartner); }
        public void UpdateSliderPartner(SliderPartner sliderPartner) { Update(sliderPartner); }
        public void DeleteSliderPartner(int id) { Delete(id); }
    }

    public class VisitorRepository : Repository<Visitor>
    {
        public VisitorRepository(MireTecContext context) : base(context) { }
        /// <summary>
        /// This loads every visit row. Counting and grouping by Time happen in memory.
        /// </summary>
        public IEnumerable<Visitor> GetVisitors() { return Set.ToList(); }
        public void InsertVisitor(Visitor visitor) { Insert(visitor); }
    }

    public class DomainWarehouseRepository : Repository<DomainWarehouse>
    {
        public DomainWarehouseRepository(MireTecContext context) : base(context) { }
        public IEnumerable<DomainWarehouse> GetDomains() { return Set.ToList(); }
        public DomainWarehouse GetDomainByID(int id) { return Find(id); }
        public void InsertDomain(DomainWarehouse domain) { Insert(domain); }
        public void UpdateDomain(DomainWarehouse domain) { Update(domain); }
        /// <summary>
        /// An id with no row is ignored, as Delete does for every table.
        /// </summary>
        public void DeleteDomain(int id) { Delete(id); }
    }

    public class OrderDomainListRepository : Repository<OrderDomainList>
    {
        public OrderDomainListRepository(MireTecContext context) : base(context) { }
        /// <summary>
        /// Each order comes with its Customer; an order whose IdCustomer is null has a null
        /// Customer.
        /// </summary>
        public IEnumerable<OrderDomainList> GetOderDomainListByProductID(int productId) { return Set.Include(o => o.Customer).Where(o => o.IdProduct == productId).ToList(); }
    }
}
