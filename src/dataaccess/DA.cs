/*
 * Reads and writes the site's SQL Server tables (t_stat, t_message, t_product and t_category)
 * through ADO.NET, using only static methods and no fields, so calls share nothing but the
 * database. Each method builds its own SqlConnection from the "sqlserver" connection string, opens
 * it, runs one or two commands, and closes it before returning; the methods that return a reader
 * leave the close to that reader. Product rows are joined to t_category for the category name and
 * copied field by field into Product objects. Paged listings first run a count query, then run a
 * page query on the same open connection. They skip earlier pages with a "not in (select top N
 * ...)" subquery that uses the same filter and order. Categories form a two-level tree in which a
 * null parentid marks a root; in Category objects that is held as ParentId 0.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using sunlight.model;

namespace sunlight.dataaccess
{
    public class DA
    {
        /// <summary>
        /// Returns at most 12 t_stat rows, newest dateperiod first; with 20 periods stored, only
        /// the 12 most recent come back. The connection is opened before Fill and closed after it,
        /// so the adapter neither opens nor closes it itself.
        /// </summary>
        public static DataTable GetStat()
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlDataAdapter da = new SqlDataAdapter("select top 12 * from t_stat order by dateperiod desc", cn);
            DataTable dt = new DataTable();

            cn.Open();
            da.Fill(dt);
            cn.Close();

            return dt;
        }

        /// <summary>
        /// Adds viewCount to the t_stat row whose dateperiod equals d, or inserts that row if it
        /// does not exist. Two calls with the same d, with 5 and then 3, leave one row holding 8.
        /// The match is exact equality, so every call for one period must pass an identical d
        /// value.
        /// </summary>
        public static void AddStat(DateTime d, int viewCount)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlCommand cm = new SqlCommand("if exists (select 1 from t_stat where dateperiod = @d) " +
                    "begin " +
                        "update t_stat set viewcount = viewcount + @viewcount where dateperiod = @d; " +
                    "end else begin " +
                        "insert into t_stat (dateperiod, viewcount) values (@d, @viewcount); " +
                    "end", cn);
            cm.Parameters.Add(new SqlParameter("@d", d));
            cm.Parameters.Add(new SqlParameter("@viewcount", viewCount));
            // The try/finally closes the connection even when ExecuteNonQuery throws, for example
            // on a constraint or type error.
            cn.Open();
            try
            {
                cm.ExecuteNonQuery();
            }
            finally
            {
                cn.Close();
            }
        }

        /// <summary>
        /// Collects the image file names referenced by products (big icon, small icon and both spec
        /// images) and by categories into one list. UNION removes duplicates across all five
        /// columns, so a file used by several rows appears once.
        /// </summary>
        public static List<string> PicsInUse()
        {
            List<string> pics = new List<string>();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlCommand cm = new SqlCommand("select iconbig as icon from t_product union select iconsmall as icon from t_product union select icon from t_category union select specs1 as icon from t_product union select specs2 as icon from t_product", cn);

            cn.Open();
            // CommandBehavior.CloseConnection ties the connection to the reader, so dr.Close
            // releases both and no separate cn.Close is needed.
            SqlDataReader dr = cm.ExecuteReader(CommandBehavior.CloseConnection);
            while (dr.Read())
            {
                // The placeholder "noicon.png" is left out of the list. A NULL column turns into
                // an empty string through DBNull.ToString, so one empty entry can appear when any
                // of those columns is null.
                if (dr["icon"].ToString() != "noicon.png")
                    pics.Add(dr["icon"].ToString());
            }
            dr.Close();
            return pics;
        }

        /// <summary>
        /// Deletes the t_message row with this id. The int is appended directly to the SQL text. An
        /// id that matches no row deletes nothing and raises no error.
        /// </summary>
        public static void DeleteMessage(int messageId)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            string q;
            q = @"delete from t_message where messageid = " + messageId;
            SqlCommand cm = new SqlCommand(q, cn);
            cn.Open();
            cm.ExecuteNonQuery();
            cn.Close();
        }

        /// <summary>
        /// Sets totalMessage to the full message count and returns a reader over one page of
        /// messages, newest dateposted first, with pageIndex counting from 0. The caller must close
        /// the returned reader, because only that closes the connection.
        /// </summary>
        public static IDataReader GetMessages(out int totalMessage, int pageIndex, int pageSize)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlCommand cm = new SqlCommand();
            cm.Connection = cn;
            string q = "select count(*) as total from t_message";

            cm.CommandText = q;
            cn.Open();
            // The count runs first on the opened connection, and the page command below reuses
            // that same connection.
            totalMessage = Convert.ToInt32(cm.ExecuteScalar());

            cm = new SqlCommand();
            cm.Connection = cn;
            // The page is the top pageSize rows. For pageIndex 2 and pageSize 10, the subquery
            // excludes the 20 newest message ids, so rows 21 to 30 are returned. Page 0 needs no
            // exclusion, so the clause is added only for pageIndex > 0.
            q = "select top " + pageSize + " * from t_message where 1 = 1";
            if (pageIndex > 0)
            {
                q += " and messageid not in (select top " + pageIndex * pageSize + " messageid from t_message";
                q += " order by dateposted desc)";
            }
            q += " order by dateposted desc";
            cm.CommandText = q;
            return cm.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Inserts one contact message from the four values, passed as parameters; messageid and
        /// any other columns come from the table's defaults.
        /// </summary>
        public static void AddMessage(string name, string email, string phone, string msg)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlCommand cm = new SqlCommand("insert into t_message (contactname, email, phone, messagecontent) values (@name, @email, @phone, @msg)", cn);
            cm.Parameters.Add(new SqlParameter("@name", name));
            cm.Parameters.Add(new SqlParameter("@email", email));
            cm.Parameters.Add(new SqlParameter("@phone", phone));
            cm.Parameters.Add(new SqlParameter("@msg", msg));
            cn.Open();
            cm.ExecuteNonQuery();
            cn.Close();
        }

        /// <summary>
        /// Returns every product with onspecial = 1, with no row limit, most hot first. The inner
        /// join drops any product whose categoryid has no t_category row.
        /// </summary>
        public static List<Product> GetHotProducts()
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            string q = "select p.*, c.categoryname from t_product p join t_category c on c.categoryid = p.categoryid where p.onspecial = 1 order by p.hotness desc";
            SqlCommand cm = new SqlCommand(q, cn);

            cn.Open();
            SqlDataReader dr = cm.ExecuteReader(CommandBehavior.CloseConnection);
            List<Product> products = new List<Product>();
            while (dr.Read())
            {
                // The mapping reads every column except admincomment, so AdminComment is left
                // unset on these objects. Text columns that are NULL become empty strings, while a
                // NULL in a numeric column makes Convert throw.
                Product p = new Product();
                p.CategoryId = Convert.ToInt32(dr["categoryid"]);
                p.Description = dr["description"].ToString();
                p.IconBig = dr["iconbig"].ToString();
                p.IconSmall = dr["iconsmall"].ToString();
                p.Price = Convert.ToDouble(dr["price"]);
                p.ProductId = Convert.ToInt32(dr["productid"]);
                p.ProductName = dr["productname"].ToString();
                p.CategoryName = dr["categoryname"].ToString();
                p.Specs1 = dr["specs1"].ToString();
                p.Specs2 = dr["specs2"].ToString();
                p.Hotness = Convert.ToInt32(dr["hotness"]);
                p.OnSpecial = Convert.ToInt32(dr["onspecial"]);
                p.Desc1 = dr["desc1"].ToString();
                p.Desc2 = dr["desc2"].ToString();
                p.SpecialPrice = Convert.ToDouble(dr["specialprice"]);
                products.Add(p);
            }
            dr.Close();
            return products;
        }

        public static List<Product> GetNewProducts()
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            string q = "select top 18 p.*, c.categoryname from t_product p join t_category c on c.categoryid = p.categoryid order by p.productid desc";
            SqlCommand cm = new SqlCommand(q, cn);

            cn.Open();
            SqlDataReader dr = cm.ExecuteReader(CommandBehavior.CloseConnection);
            List<Product> products = new List<Product>();
            while (dr.Read())
            {
                Product p = new Product();
                p.CategoryId = Convert.ToInt32(dr["categoryid"]);
                p.Description = dr["description"].ToString();
                p.IconBig = dr["iconbig"].ToString();
                p.IconSmall = dr["iconsmall"].ToString();
                p.Price = Convert.ToDouble(dr["price"]);
                p.ProductId = Convert.ToInt32(dr["productid"]);
                p.ProductName = dr["productname"].ToString();
                p.CategoryName = dr["categoryname"].ToString();
                p.Specs1 = dr["specs1"].ToString();
                p.Specs2 = dr["specs2"].ToString();
                p.Hotness = Convert.ToInt32(dr["hotness"]);
                p.OnSpecial = Convert.ToInt32(dr["onspecial"]);
                p.Desc1 = dr["desc1"].ToString();
                p.Desc2 = dr["desc2"].ToString();
                p.SpecialPrice = Convert.ToDouble(dr["specialprice"]);
                products.Add(p);
            }
            dr.Close();
            return products;
        }

        /// <summary>
        /// Looks up the products named in a comma-separated id string. Each piece is trimmed and
        /// parsed as an int, and pieces that do not parse are dropped, so "3, 7,x,12" becomes
        /// "3,7,12". Only re-serialised integers reach the IN list. A repeated id such as "3,3"
        /// still yields a single product, because IN matches each row once.
        /// </summary>
        public static List<Product> GetWishlistProducts(string productIds)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            List<string> ids = new List<string>();
            foreach (string s in (productIds ?? string.Empty).Split(','))
            {
                int id;
                if (int.TryParse(s.Trim(), out id))
                    ids.Add(id.ToString());
            }
            string q;
            q = "select p.*, c.categoryname from t_product p join t_category c on c.categoryid = p.categoryid where p.productid in (" + string.Join(",", ids) + ")";
            SqlCommand cm = new SqlCommand(q, cn);

            cn.Open();
            SqlDataReader dr = cm.ExecuteReader(CommandBehavior.CloseConnection);
            List<Product> products = new List<Product>();
            while (dr.Read())
            {
                Product p = new Product();
                p.CategoryId = Convert.ToInt32(dr["categoryid"]);
                p.Description = dr["description"].ToString();
                p.IconBig = dr["iconbig"].ToString();
                p.IconSmall = dr["iconsmall"].ToString();
                p.Price = Convert.ToDouble(dr["price"]);
                p.ProductId = Convert.ToInt32(dr["productid"]);
                p.ProductName = dr["productname"].ToString();
                p.CategoryName = dr["categoryname"].ToString();
                p.Specs1 = dr["specs1"].ToString();
                p.Specs2 = dr["specs2"].ToString();
                p.Hotness = Convert.ToInt32(dr["hotness"]);
                p.OnSpecial = Convert.ToInt32(dr["onspecial"]);
                p.Desc1 = dr["desc1"].ToString();
                p.Desc2 = dr["desc2"].ToString();
                p.SpecialPrice = Convert.ToDouble(dr["specialprice"]);
                products.Add(p);
            }
            dr.Close();
            return products;
        }

        /// <summary>
        /// Returns 1 and deletes nothing when any category lists categoryId as its parent.
        /// Otherwise it deletes the category's products first and then the category row those
        /// products reference, and returns 0. The check and the deletes run as one batch on the
        /// server, and an id that does not exist also returns 0.
        /// </summary>
        public static int DeleteCategory(int categoryId)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlCommand cm = new SqlCommand("if exists (select 1 from t_category where parentid = @categoryid) " +
                "begin " +
                "select 1; " +
                "end else begin " +
                "delete from t_product where categoryid = @categoryid; " +
                "delete from t_category where categoryid = @categoryid; " +
                "select 0; " +
                "end", cn);
            cm.Parameters.Add(new SqlParameter("@categoryid", categoryId));
            cn.Open();
            int r = Convert.ToInt32(cm.ExecuteScalar());
            cn.Close();
            return r;
        }

        /// <summary>
        /// Deletes one product by id, appending the int to the SQL text. A missing id affects no
        /// rows and raises no error.
        /// </summary>
        public static void DeleteProduct(int productId)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            string q = @"delete from t_product where productid = " + productId;
            SqlCommand cm = new SqlCommand(q, cn);
            cn.Open();
            cm.ExecuteNonQuery();
            cn.Close();
        }
        
        /// <summary>
        /// Overwrites every editable column of the row whose productid equals p.ProductId,
        /// including admincomment. A Product taken from the list methods has no AdminComment filled
        /// in, so pass one loaded through GetProduct, which reads that column, to avoid overwriting
        /// it.
        /// </summary>
        public static void UpdateProduct(Product p)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlCommand cm = new SqlCommand("update t_product set productname = @productname, description = @description, admincomment = @admincomment, iconbig = @iconbig, iconsmall = @iconsmall, price = @price, hotness = @hotness, onspecial = @onspecial, categoryid = @categoryid, specs1 = @specs1, specs2 = @specs2, desc1 = @desc1, desc2 = @desc2, specialprice = @specialprice where productid = @productid", cn);
            cm.Parameters.Add(new SqlParameter("@productname", p.ProductName));
            cm.Parameters.Add(new SqlParameter("@description", p.Description));
            cm.Parameters.Add(new SqlParameter("@admincomment", p.AdminComment));
            cm.Parameters.Add(new SqlParameter("@iconbig", p.IconBig));
            cm.Parameters.Add(new SqlParameter("@iconsmall", p.IconSmall));
            cm.Parameters.Add(new SqlParameter("@price", p.Price));
            cm.Parameters.Add(new SqlParameter("@hotness", p.Hotness));
            cm.Parameters.Add(new SqlParameter("@onspecial", p.OnSpecial));
            cm.Parameters.Add(new SqlParameter("@categoryid", p.CategoryId));
            cm.Parameters.Add(new SqlParameter("@productid", p.ProductId));
            cm.Parameters.Add(new SqlParameter("@specs1", p.Specs1));
            cm.Parameters.Add(new SqlParameter("@specs2", p.Specs2));
            cm.Parameters.Add(new SqlParameter("@desc1", p.Desc1));
            cm.Parameters.Add(new SqlParameter("@desc2", p.Desc2));
            cm.Parameters.Add(new SqlParameter("@specialprice", p.SpecialPrice));
            cn.Open();
            cm.ExecuteNonQuery();
            cn.Close();
        }

        public static int CreateProduct(Product p)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlCommand cm = new SqlCommand("insert into t_product (productname, description, admincomment, iconbig, iconsmall, price, hotness, onspecial, categoryid, specs1, specs2, desc1, desc2, specialprice) values (@productname, @description, @admincomment, @iconbig, @iconsmall, @price, @hotness, @onspecial, @categoryid, @specs1, @specs2, @desc1, @desc2, @specialprice); select @@identity;", cn);
            cm.Parameters.Add(new SqlParameter("@productname", p.ProductName));
            cm.Parameters.Add(new SqlParameter("@description", p.Description));
            cm.Parameters.Add(new SqlParameter("@admincomment", p.AdminComment));
            cm.Parameters.Add(new SqlParameter("@iconbig", p.IconBig));
            cm.Parameters.Add(new SqlParameter("@iconsmall", p.IconSmall));
            cm.Parameters.Add(new SqlParameter("@price", p.Price));
            cm.Parameters.Add(new SqlParameter("@hotness", p.Hotness));
            cm.Parameters.Add(new SqlParameter("@onspecial", p.OnSpecial));
            cm.Parameters.Add(new SqlParameter("@categoryid", p.CategoryId));
            cm.Parameters.Add(new SqlParameter("@specs1", p.Specs1));
            cm.Parameters.Add(new SqlParameter("@specs2", p.Specs2));
            cm.Parameters.Add(new SqlParameter("@desc1", p.Desc1));
            cm.Parameters.Add(new SqlParameter("@desc2", p.Desc2));
            cm.Parameters.Add(new SqlParameter("@specialprice", p.SpecialPrice));
            cn.Open();
            int id = Convert.ToInt32(cm.ExecuteScalar());
            cn.Close();
            return id;
        }

        /// <summary>
        /// Returns the product with its category name and admin comment. It returns null when no
        /// product has this id, or when the product's category row is missing, because the inner
        /// join then yields no row.
        /// </summary>
        public static Product GetProduct(int productId)
        {
            Product p = null;
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlCommand cm = new SqlCommand(@"select p.*, c.categoryname from t_product p join t_category c on c.categoryid = p.categoryid where p.productid = " + productId, cn);
            cn.Open();
            SqlDataReader dr = cm.ExecuteReader(CommandBehavior.CloseConnection);
            if (dr.Read())
            {
                p = new Product();
                p.ProductId = Convert.ToInt32(dr["productid"]);
                p.CategoryId = Convert.ToInt32(dr["categoryid"]);
                p.ProductName = dr["productname"].ToString();
                p.Description = dr["description"].ToString();
                p.AdminComment = dr["admincomment"].ToString();
                p.IconBig = dr["iconbig"].ToString();
                p.IconSmall = dr["iconsmall"].ToString();
                p.Price = Convert.ToDouble(dr["price"]);
                p.CategoryName = dr["categoryname"].ToString();
                p.Specs1 = dr["specs1"].ToString();
                p.Specs2 = dr["specs2"].ToString();
                p.Hotness = Convert.ToInt32(dr["hotness"]);
                p.OnSpecial = Convert.ToInt32(dr["onspecial"]);
                p.Desc1 = dr["desc1"].ToString();
                p.Desc2 = dr["desc2"].ToString();
                p.SpecialPrice = Convert.ToDouble(dr["specialprice"]);
            }
            dr.Close();
            return p;
        }

        /// <summary>
        /// Same query as the full overload, sorted by product name, with productid as the
        /// tie-breaker.
        /// </summary>
        public static List<Product> GetProducts(int categoryId, string productName, out int totalProduct, int pageIndex, int pageSize)
        {
            return GetProducts(categoryId, productName, out totalProduct, pageIndex, pageSize, false, false);
        }

        /// <summary>
        /// Filters products by category and search words and sets totalProduct to the number of
        /// matches. It returns the pageSize matches on page pageIndex, counted from 0, in the
        /// chosen order. When both sort flags are set, popularity wins over price; when neither is
        /// set, the sort is by name.
        /// </summary>
        public static List<Product> GetProducts(int categoryId, string productName, out int totalProduct, int pageIndex, int pageSize, bool sortByPopularity, bool sortByPrice)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlCommand cm = new SqlCommand();
            cm.Connection = cn;
            string q = "select count(*) as total from t_product p inner join t_category c on c.categoryid = p.categoryid where 1 = 1";
            // A categoryId above 0 matches that category and its direct children, through
            // c.parentid; grandchildren are not included. A categoryId of 0 or below applies no
            // category filter.
            if (categoryId > 0)
            {
                q += @" and (c.categoryid = " + categoryId + " or c.parentid = " + categoryId + ")";
            }
            if (!string.IsNullOrEmpty(productName))
            {
                q += " and (";
                // productName is split on single spaces, and every word must appear in the name or
                // the description. For "red lamp", the parameters are @productname0='red' and
                // @productname1='lamp'. Two spaces in a row give an empty word, whose pattern
                // N'%%' matches any non-null text.
                string[] w = productName.Split(' ');
                for (int j = 0; j < w.Length; j++)
                {
                    if (j > 0)
                    {
                        q += " and";
                    }
                    q += " (p.productname like N'%' + @productname" + j + " + N'%' or p.description like N'%' + @productname" + j + " + N'%')";
                    cm.Parameters.Add(new SqlParameter("@productname" + j, w[j]));
                }
                q += ")";
            }
            cm.CommandText = q;
            // The connection opens once for both queries. The reader created later closes it
            // through CommandBehavior.CloseConnection when dr.Close runs.
            cn.Open();
            totalProduct = Convert.ToInt32(cm.ExecuteScalar());

            cm = new SqlCommand();
            cm.Connection = cn;
            // The page query repeats the count query's filters, so the rows it pages through are
            // the same set that was counted.
            q = "select top " + pageSize + " p.*, c.categoryname from t_product p join t_category c on c.categoryid = p.categoryid where 1 = 1";
            if (categoryId > 0)
            {
                q += @" and (p.categoryid = " + categoryId + " or c.parentid = " + categoryId + ")";
            }
            if (!string.IsNullOrEmpty(productName))
            {
                q += " and (";
                string[] w = productName.Split(' ');
                for (int j = 0; j < w.Length; j++)
                {
                    if (j > 0)
                    {
                        q += " and";
                    }
                    q += " (p.productname like N'%' + @productname" + j + " + N'%' or p.description like N'%' + @productname" + j + " + N'%')";
                    cm.Parameters.Add(new SqlParameter("@productname" + j, w[j]));
                }
                q += ")";
            }
            if (pageIndex > 0)
            {
                // Pages are skipped by excluding the first pageIndex*pageSize ids under the same
                // filter and sort. For pageIndex 1 and pageSize 12, this returns matches 13 to 24.
                // The subquery needs the same ORDER BY as the outer query, or the excluded set
                // would not match the earlier pages.
                q += " and p.productid not in (select top " + pageIndex * pageSize + " p1.productid from t_product p1 join t_category c1 on c1.categoryid = p1.categoryid where 1 = 1";
                if (categoryId > 0)
                {
                    q += @" and (p1.categoryid = " + categoryId + " or c1.parentid = " + categoryId + ")";
                }
                if (!string.IsNullOrEmpty(productName))
                {
                    q += " and (";
                    // This loop reuses the @productnameN parameters already added for the outer
                    // query and adds none of its own. Adding them again would put duplicate
                    // parameter names on cm.
                    string[] w = productName.Split(' ');
                    for (int j = 0; j < w.Length; j++)
                    {
                        if (j > 0)
                        {
                            q += " and";
                        }
                        q += " (p1.productname like N'%' + @productname" + j + " + N'%' or p1.description like N'%' + @productname" + j + " + N'%')";
                    }
                    q += ")";
                }
                if (sortByPopularity)
                    q += " order by p1.hotness desc, p1.productid)";
                else if (sortByPrice)
                    q += " order by p1.price, p1.productid)";
                else
                    q += " order by p1.productname, p1.productid)";
            }
            // productid is the last sort key in every branch, so rows with equal names, prices or
            // hotness keep a fixed order across pages.
            if (sortByPopularity)
                q += " order by p.hotness desc, p.productid";
            else if (sortByPrice)
                q += " order by p.price, p.productid";
            else
                q += " order by p.productname, p.productid";
            cm.CommandText = q;
            SqlDataReader dr = cm.ExecuteReader(CommandBehavior.CloseConnection);
            List<Product> products = new List<Product>();
            while (dr.Read())
            {
                Product p = new Product();
                p.CategoryId = Convert.ToInt32(dr["categoryid"]);
                p.Description = dr["description"].ToString();
                p.IconBig = dr["iconbig"].ToString();
                p.IconSmall = dr["iconsmall"].ToString();
                p.Price = Convert.ToDouble(dr["price"]);
                p.ProductId = Convert.ToInt32(dr["productid"]);
                p.ProductName = dr["productname"].ToString();
                p.CategoryName = dr["categoryname"].ToString();
                p.Specs1 = dr["specs1"].ToString();
                p.Specs2 = dr["specs2"].ToString();
                p.Hotness = Convert.ToInt32(dr["hotness"]);
                p.OnSpecial = Convert.ToInt32(dr["onspecial"]);
                p.Desc1 = dr["desc1"].ToString();
                p.Desc2 = dr["desc2"].ToString();
                p.SpecialPrice = Convert.ToDouble(dr["specialprice"]);
                products.Add(p);
            }
            dr.Close();
            return products;
        }

        /// <summary>
        /// Saves a category's fields and returns 0. When a parent is given, the stored procedure
        /// iscatmovable runs first; any positive result is returned to the caller unchanged, and
        /// nothing is updated.
        /// </summary>
        public static int UpdateCategory(Category c)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            cn.Open();
            if (c.ParentId > 0)
            {
                SqlCommand cmm = new SqlCommand("exec iscatmovable @categoryid = " + c.CategoryId + ", @targetpid = " + c.ParentId, cn);
                int ret = Convert.ToInt32(cmm.ExecuteScalar());
                if (ret > 0)
                {
                    cn.Close();
                    return ret;
                }
            }
            SqlCommand cm = new SqlCommand("update t_category set categoryname = @categoryname, description = @description, icon = @icon, sequence = @sequence, parentid = @parentid where categoryid = @categoryid", cn);
            cm.Parameters.Add(new SqlParameter("@categoryname", c.CategoryName));
            cm.Parameters.Add(new SqlParameter("@description", c.Description));
            cm.Parameters.Add(new SqlParameter("@icon", c.Icon));
            cm.Parameters.Add(new SqlParameter("@sequence", c.Sequence));
            // A ParentId of 0 is stored as NULL, which turns the category into a root;
            // GetRootCategories and GetCategoryTree select roots by that NULL.
            if (c.ParentId == 0)
                cm.Parameters.Add(new SqlParameter("@parentid", DBNull.Value));
            else
                cm.Parameters.Add(new SqlParameter("@parentid", c.ParentId));
            cm.Parameters.Add(new SqlParameter("@categoryid", c.CategoryId));
            cm.ExecuteNonQuery();
            cn.Close();
            return 0;
        }

        public static int CreateCategory(Category c)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlCommand cm = new SqlCommand("insert into t_category (categoryname, description, icon, sequence, parentid) values (@categoryname, @description, @icon, @sequence, @parentid); select @@identity;", cn);
            cm.Parameters.Add(new SqlParameter("@categoryname", c.CategoryName));
            cm.Parameters.Add(new SqlParameter("@description", c.Description));
            cm.Parameters.Add(new SqlParameter("@icon", c.Icon));
            cm.Parameters.Add(new SqlParameter("@sequence", c.Sequence));
            if (c.ParentId == 0)
            {
                cm.Parameters.Add(new SqlParameter("@parentid", DBNull.Value));
            }
            else
            {
                cm.Parameters.Add(new SqlParameter("@parentid", c.ParentId));
            }
            cn.Open();
            int id = Convert.ToInt32(cm.ExecuteScalar());
            cn.Close();
            return id;
        }

        /// <summary>
        /// Returns the category, or null when the id is not found. The ParentId is read only when
        /// parentid is non-null, so a root keeps the Category default.
        /// </summary>
        public static Category GetCategory(int categoryId)
        {
            Category c = null;
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlCommand cm = new SqlCommand("select * from t_category where categoryid = " + categoryId, cn);
            cn.Open();
            SqlDataReader dr = cm.ExecuteReader(CommandBehavior.CloseConnection);
            if (dr.Read())
            {
                c = new Category();
                c.CategoryId = Convert.ToInt32(dr["categoryid"]);
                c.CategoryName = dr["categoryname"].ToString();
                c.Description = dr["description"].ToString();
                c.Icon = dr["icon"].ToString();
                // This null test uses column position 5, while every other read goes by name. It
                // therefore depends on parentid being the sixth column that "select *" returns
                // from t_category.
                if (!dr.IsDBNull(5))
                {
                    c.ParentId = Convert.ToInt32(dr["parentid"]);
                }
                c.Sequence = Convert.ToInt32(dr["sequence"]);
            }
            dr.Close();
            return c;
        }

        /// <summary>
        /// Returns the categories whose parentid is NULL, ordered by sequence. ParentId is set to 0
        /// to match the root convention used by UpdateCategory and CreateCategory.
        /// </summary>
        public static List<Category> GetRootCategories()
        {
            List<Category> cats = new List<Category>();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlCommand cm = new SqlCommand("select * from t_category where parentid is null order by sequence", cn);
            cn.Open();
            SqlDataReader dr = cm.ExecuteReader(CommandBehavior.CloseConnection);
            while (dr.Read())
            {
                Category c = new Category();
                c.CategoryId = Convert.ToInt32(dr["categoryid"]);
                c.CategoryName = dr["categoryname"].ToString();
                c.Description = dr["description"].ToString();
                c.Icon = dr["icon"].ToString();
                c.ParentId = 0;
                c.Sequence = Convert.ToInt32(dr["sequence"]);
                cats.Add(c);
            }
            dr.Close();
            return cats;
        }


        /// <summary>
        /// Defaults to HTML indentors, so each child name is prefixed with the arrow image markup.
        /// </summary>
        public static List<Category> GetCategoryTree()
        {
            return GetCategoryTree(true);
        }

        /// <summary>
        /// Loads all categories once, each with the number of products that point at it directly,
        /// and builds a flat list in which each root is followed by its direct children. Deeper
        /// levels are not listed, because only children of roots are selected.
        /// </summary>
        public static List<Category> GetCategoryTree(bool isHtml)
        {
            List<Category> cats = new List<Category>();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["sqlserver"].ConnectionString);
            SqlDataAdapter da = new SqlDataAdapter("select c.*, (select count(*) from t_product p where p.categoryid = c.categoryid) as productcount from t_category c order by c.sequence", cn);
            DataTable dt = new DataTable();

            cn.Open();
            da.Fill(dt);
            cn.Close();

            // Roots are taken from the table already sorted by sequence.
            DataRow[] roots = dt.Select("[parentid] is null");
            foreach (DataRow root in roots)
            {
                Category rc = new Category();
                rc.CategoryId = Convert.ToInt32(root["categoryid"]);
                rc.CategoryName = root["categoryname"].ToString();
                rc.Description = root["description"].ToString();
                rc.Icon = root["icon"].ToString();
                rc.ParentId = 0;
                rc.Sequence = Convert.ToInt32(root["sequence"]);
                rc.Indentor = rc.CategoryName;
                rc.ProductCount = Convert.ToInt32(root["productcount"]);
                cats.Add(rc);

                // The filter is built from the int id of the current root, so it always holds a
                // plain number.
                DataRow[] subs = dt.Select("[parentid] = " + rc.CategoryId);
                foreach (DataRow sub in subs)
                {
                    Category sc = new Category();
                    sc.CategoryId = Convert.ToInt32(sub["categoryid"]);
                    sc.CategoryName = sub["categoryname"].ToString();
                    // Indentor is the display label: a root shows just its name, and a child shows
                    // the arrow image in HTML mode or ">" followed by the name otherwise.
                    if (isHtml)
                    {
                        sc.Indentor = "<img src=\"pic/arrow.gif\" alt=\"\" />&nbsp;" + sc.CategoryName;
                    }
                    else
                    {
                        sc.Indentor = ">" + sc.CategoryName;
                    }
                    sc.Description = sub["description"].ToString();
                    sc.Icon = sub["icon"].ToString();
                    sc.ParentId = rc.CategoryId;
                    sc.Sequence = Convert.ToInt32(sub["sequence"]);
                    sc.ProductCount = Convert.ToInt32(sub["productcount"]);
                    // A root's ProductCount includes its children's counts. A root with 2 products
                    // of its own and children holding 3 and 4 reports 9, while each child reports
                    // only its own count.
                    rc.ProductCount += Convert.ToInt32(sub["productcount"]);
                    cats.Add(sc);
                }
            }
            return cats;
        }
    }
}
