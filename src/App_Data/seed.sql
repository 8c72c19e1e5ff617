-- Rows that the code reads by fixed key, and the lists that no admin page creates.
-- The admin user "admin" has the password "admin123" (stored with Command.EncryptString under
-- the EncryptionKey of Web.config).
INSERT INTO "Config" ("Id", "Value") VALUES
    ('Logo', ''), ('Banner', ''), ('ColorMenu', '#1e6fb8'),
    ('EmailSite', 'lienhe@tenmien.local'), ('EmailSend', 'noreply@tenmien.local'), ('PasswordEmail', 'matkhau'),
    ('Server', '127.0.0.1:2525'),
    ('DomainCount', '0'), ('WebsiteCount', '0'), ('InterfaceCount', '0'), ('AdsCount', '0');

INSERT INTO "Module" ("Id", "Name", "Value", "DateCreate", "DateUpdate") VALUES
    (2, 'Liên hệ', 'Sàn giao dịch tên miền, trang web và giao diện', now(), now()),
    (3, 'Video', '', now(), now());

INSERT INTO "NewsCategory" ("Id", "Name", "IdParent", "Sort", "Active") VALUES
    (1, 'Blog', NULL, 1, true),
    (2, 'Hỏi đáp', NULL, 2, true),
    (3, 'Giới thiệu', NULL, 3, true),
    (38, 'Kinh nghiệm', 1, 4, true);

INSERT INTO "ProductType" ("Id", "Name", "Active", "DateCreate") VALUES
    (1, 'Tên miền rao bán', true, now()),
    (2, 'Giao diện', true, now()),
    (3, 'Trang web', true, now()),
    (4, 'Rao vặt', true, now());

INSERT INTO "Role" ("RoleId", "Name") VALUES (1, 'Quản trị'), (2, 'Biên tập viên');

INSERT INTO "User" ("Id", "Username", "Password", "FirstName", "LastName", "Email", "RoleId", "IsActive",
    "LanguageAbbreviation", "UserState", "DateCreate", "CreateBy") VALUES
    (1, 'admin', 'vqJ36IRrauU3dTj57t8oZA==', 'Quản', 'Trị', 'admin@tenmien.local', 1, true, 'vi-VN', 0, now(), 1);

INSERT INTO "Menu" ("MenuId", "Name", "Title", "Url", "Icon", "ParentId", "MenuType", "IsMenu", "ShowOrder") VALUES
    (1, 'Home', 'Trang chủ', 'Home/Index', 'home', NULL, 1, true, 1),
    (2, 'User', 'Người dùng', 'User/Index', 'user', NULL, 1, true, 2),
    (3, 'Member', 'Thành viên', 'Member/Index', 'users', NULL, 1, true, 3),
    (4, 'News', 'Tin tức', 'News/Index', 'news', NULL, 1, true, 4),
    (5, 'ProductType', 'Loại sản phẩm', 'ProductType/Index', 'list', NULL, 1, true, 5),
    (6, 'Product', 'Sản phẩm', 'Product/Index', 'box', NULL, 1, true, 6),
    (7, 'Domain', 'Tên miền', 'Domain/Index', 'globe', NULL, 1, true, 7),
    (8, 'DomainOther', 'Kho tên miền', 'Domain/Other', 'archive', 7, 1, true, 8),
    (10, 'Website', 'Trang web', 'Website/Index', 'laptop', NULL, 1, true, 10),
    (11, 'WebsitePageRank', 'Xếp hạng trang web', 'Website/PageRank', 'signal', 10, 1, true, 11),
    (12, 'SliderPartner', 'Quảng cáo', 'SliderPartner/Index', 'image', NULL, 1, true, 12),
    (13, 'Interface', 'Giao diện', 'Interface/Index', 'desktop', NULL, 1, true, 13),
    (14, 'Ads', 'Rao vặt', 'Ads/Index', 'bullhorn', NULL, 1, true, 14),
    (15, 'Module', 'Logo và banner', 'Module/LogoBanner', 'cog', NULL, 1, true, 15),
    (16, 'ModuleFooter', 'Chân trang', 'Module/Footer', 'columns', 15, 1, true, 16),
    (17, 'ModuleVideo', 'Video', 'Module/Video', 'film', 15, 1, true, 17),
    (18, 'Visitor', 'Thống kê truy cập', 'Visitor/Block', 'chart', NULL, 1, true, 18);

INSERT INTO "RoleMenu" ("RoleId", "MenuId") SELECT 1, "MenuId" FROM "Menu";
INSERT INTO "RoleMenu" ("RoleId", "MenuId") VALUES (2, 1), (2, 4), (2, 12);

INSERT INTO "ImageConfig" ("Module", "Key", "Width", "Height") VALUES
    ('product', 'large', 800, 600), ('product', 'medium', 400, 300), ('product', 'thumb', 160, 120),
    ('news', 'large', 800, 500), ('news', 'medium', 400, 250), ('news', 'thumb', 160, 100),
    ('slider', 'large', 960, 300), ('slider', 'medium', 480, 150), ('slider', 'thumb', 160, 50),
    ('logo', 'large', 240, 80), ('logo', 'medium', 120, 40), ('logo', 'thumb', 60, 20),
    ('banner', 'large', 728, 90), ('banner', 'medium', 364, 45), ('banner', 'thumb', 182, 22);

INSERT INTO "Category" ("Id", "Name", "Sort", "Orther", "Active", "DateCreate") VALUES
    (1, 'Tên miền com', 1, 1, true, now()),
    (2, 'Tên miền vn', 2, 2, true, now()),
    (3, 'Thương mại điện tử', 3, 3, true, now()),
    (4, 'Tin tức giải trí', 4, NULL, true, now());

INSERT INTO "Province" ("Id", "Name") VALUES (1, 'Hà Nội'), (2, 'TP Hồ Chí Minh'), (3, 'Đà Nẵng');

INSERT INTO "SourceType" ("Id", "Name") VALUES (1, 'Tự viết'), (2, 'WordPress'), (3, 'Joomla');

-- The rows above were given their ids: new rows take the next ones.
SELECT setval(pg_get_serial_sequence('"User"', 'Id'), 100);
SELECT setval(pg_get_serial_sequence('"Menu"', 'MenuId'), 100);
SELECT setval(pg_get_serial_sequence('"Role"', 'RoleId'), 100);
SELECT setval(pg_get_serial_sequence('"NewsCategory"', 'Id'), 100);
SELECT setval(pg_get_serial_sequence('"ProductType"', 'Id'), 100);
SELECT setval(pg_get_serial_sequence('"Category"', 'Id'), 100);
SELECT setval(pg_get_serial_sequence('"Province"', 'Id'), 100);
SELECT setval(pg_get_serial_sequence('"SourceType"', 'Id'), 100);
