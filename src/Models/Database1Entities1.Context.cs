/*
 * Entity Framework context over the cart, login and upload tables, connecting through the
 * configuration entry named in the base constructor.
 */
namespace ZendeBex.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public class Database1Entities1 : DbContext
    {
        public Database1Entities1()
            : base("name=Database1Entities1")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here stops Code First from building the model, so the mapping has to come
            // from the designer model.
            throw new UnintentionalCodeFirstException();
        }
    
        public DbSet<cart> carts { get; set; }
        public DbSet<login> logins { get; set; }
        public DbSet<upload> uploads { get; set; }
    }
}
