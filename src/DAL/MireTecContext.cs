/*
 * The EF Core context for the site's PostgreSQL database. It exposes one DbSet per entity and
 * declares the relationships and defaults that the entity classes leave out. Each UnitOfWork works
 * through one instance of it, which its repositories share.
 */
using System.Configuration;
using Microsoft.EntityFrameworkCore;

namespace MireTec.DAL
{
    /// <summary>
    /// The site's database on PostgreSQL. The connection string is "MireTecContext" in
    /// Web.config (or the test assembly's config file).
    /// </summary>
    public class MireTecContext : DbContext
    {
        public DbSet<Category> Category { get; set; }
        public DbSet<Product> Product { get; set; }
        public DbSet<ProductType> ProductType { get; set; }
        public DbSet<ProductImage> ProductImage { get; set; }
        public DbSet<SourceType> SourceType { get; set; }
        public DbSet<Province> Province { get; set; }
        public DbSet<User> User { get; set; }
        public DbSet<Role> Role { get; set; }
        public DbSet<RoleMenu> RoleMenu { get; set; }
        public DbSet<Menu> Menu { get; set; }
        public DbSet<Customer> Customer { get; set; }
        public DbSet<Config> Config { get; set; }
        public DbSet<ImageConfig> ImageConfig { get; set; }
        public DbSet<Module> Module { get; set; }
        public DbSet<News> News { get; set; }
        public DbSet<NewsCategory> NewsCategory { get; set; }
        public DbSet<SliderPartner> SliderPartner { get; set; }
        public DbSet<Visitor> Visitor { get; set; }
        public DbSet<DomainWarehouse> DomainWarehouse { get; set; }
        public DbSet<OrderDomainList> OrderDomainList { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // This runs once for each new context. A missing connection string makes the indexer
            // return null, so the ConnectionString read throws before any query.
            optionsBuilder.UseNpgsql(ConfigurationManager.ConnectionStrings["MireTecContext"].ConnectionString);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // With no generated key, ModuleRepository.InsertModule must set Id itself. Reusing an
            // Id already in the table fails at SaveChanges.
            modelBuilder.Entity<Module>().Property(m => m.Id).ValueGeneratedNever();
            // When an insert leaves IsDeleted null, EF omits the column and the database stores
            // false.
            modelBuilder.Entity<Product>().Property(p => p.IsDeleted).HasDefaultValue(false);
            // A new advert is of Type 2, the type that Module/MainAds shows.
            modelBuilder.Entity<SliderPartner>().Property(s => s.Type).HasDefaultValue(2);
            // WithMany() has no collection on NewsCategory, so news is reached from the category
            // side only by filtering on IdCategory.
            modelBuilder.Entity<News>().HasOne(n => n.NewsCategory).WithMany().HasForeignKey(n => n.IdCategory);
            // This is a self-reference through IdParent. Loading all categories in one context
            // lets EF link every level of Children, not just the first.
            modelBuilder.Entity<NewsCategory>().HasMany(c => c.Children).WithOne().HasForeignKey(c => c.IdParent);
            // This ties Product.Type to ProductType.Id. A product whose Type has no matching type
            // fails the foreign key at save.
            modelBuilder.Entity<ProductType>().HasMany(t => t.Products).WithOne().HasForeignKey(p => p.Type);
            // This ties Product.IdCustomer to Customer.Id, the int key.
            modelBuilder.Entity<Customer>().HasMany(c => c.Products).WithOne().HasForeignKey(p => p.IdCustomer);
            // WithMany() has no collection on Customer, so orders are found by filtering on
            // IdProduct or IdCustomer.
            modelBuilder.Entity<OrderDomainList>().HasOne(o => o.Customer).WithMany().HasForeignKey(o => o.IdCustomer);
        }
    }
}
