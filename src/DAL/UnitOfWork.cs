using System;

namespace MireTec.DAL
{
    /// <summary>
    /// One database context shared by every repository, made on first use.
    /// </summary>
    public class UnitOfWork : IDisposable
    {
        /// <summary>
        /// Made with the UnitOfWork. Every repository below holds this same context, so changes
        /// made through any of them share one Save.
        /// </summary>
        private readonly MireTecContext context = new MireTecContext();
        private CategoryRepository categoryRepository;
        private ProductRepository productRepository;
        private ProductTypeRepository productTypeRepository;
        private ProductImageRepository productImageRepository;
        private SourceTypeRepository sourceTypeRepository;
        private ProvinceRepository provinceRepository;
        private UserRepository userRepository;
        private RoleRepository roleRepository;
        private RoleMenuRepository roleMenuRepository;
        private MenuRepository menuRepository;
        private CustomerRepository customerRepository;
        private ConfigRepository configRepository;
        private ImageConfigRepository imageConfigRepository;
        private ModuleRepository moduleRepository;
        private NewsRepository newsRepository;
        private NewsCategoryRepository newsCategoryRepository;
        private SliderPartnerRepository sliderPartnerRepository;
        private VisitorRepository visitorRepository;
        private DomainWarehouseRepository domainWarehouseRepository;
        private OrderDomainListRepository orderDomainListRepository;

        /// <summary>
        /// Each repository is made once per UnitOfWork, on first access. A DbContext does not
        /// support parallel use, so one UnitOfWork must stay on one thread.
        /// </summary>
        public CategoryRepository CategoryRepository { get { return categoryRepository ?? (categoryRepository = new CategoryRepository(context)); } }
        public ProductRepository ProductRepository { get { return productRepository ?? (productRepository = new ProductRepository(context)); } }
        public ProductTypeRepository ProductTypeRepository { get { return productTypeRepository ?? (productTypeRepository = new ProductTypeRepository(context)); } }
        public ProductImageRepository ProductImageRepository { get { return productImageRepository ?? (productImageRepository = new ProductImageRepository(context)); } }
        public SourceTypeRepository SourceTypeRepository { get { return sourceTypeRepository ?? (sourceTypeRepository = new SourceTypeRepository(context)); } }
        public ProvinceRepository ProvinceRepository { get { return provinceRepository ?? (provinceRepository = new ProvinceRepository(context)); } }
        public UserRepository UserRepository { get { return userRepository ?? (userRepository = new UserRepository(context)); } }
        public RoleRepository RoleRepository { get { return roleRepository ?? (roleRepository = new RoleRepository(context)); } }
        public RoleMenuRepository RoleMenuRepository { get { return roleMenuRepository ?? (roleMenuRepository = new RoleMenuRepository(context)); } }
        public MenuRepository MenuRepository { get { return menuRepository ?? (menuRepository = new MenuRepository(context)); } }
        public CustomerRepository CustomerRepository { get { return customerRepository ?? (customerRepository = new CustomerRepository(context)); } }
        public ConfigRepository ConfigRepository { get { return configRepository ?? (configRepository = new ConfigRepository(context)); } }
        public ImageConfigRepository ImageConfigRepository { get { return imageConfigRepository ?? (imageConfigRepository = new ImageConfigRepository(context)); } }
        public ModuleRepository ModuleRepository { get { return moduleRepository ?? (moduleRepository = new ModuleRepository(context)); } }
        public NewsRepository NewsRepository { get { return newsRepository ?? (newsRepository = new NewsRepository(context)); } }
        public NewsCategoryRepository NewsCategoryRepository { get { return newsCategoryRepository ?? (newsCategoryRepository = new NewsCategoryRepository(context)); } }
        public SliderPartnerRepository SliderPartnerRepository { get { return sliderPartnerRepository ?? (sliderPartnerRepository = new SliderPartnerRepository(context)); } }
        public VisitorRepository VisitorRepository { get { return visitorRepository ?? (visitorRepository = new VisitorRepository(context)); } }
        public DomainWarehouseRepository DomainWarehouseRepository { get { return domainWarehouseRepository ?? (domainWarehouseRepository = new DomainWarehouseRepository(context)); } }
        public OrderDomainListRepository OrderDomainListRepository { get { return orderDomainListRepository ?? (orderDomainListRepository = new OrderDomainListRepository(context)); } }

        /// <summary>
        /// One SaveChanges, which EF runs in a single transaction: either every pending change is
        /// written, or none.
        /// </summary>
        public void Save()
        {
            context.SaveChanges();
        }

        /// <summary>
        /// Repositories handed out earlier still hold this context. Using them after this throws
        /// ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            context.Dispose();
        }
    }
}
