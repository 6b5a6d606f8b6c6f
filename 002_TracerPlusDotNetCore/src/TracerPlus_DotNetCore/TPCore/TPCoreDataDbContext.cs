/*
 * Entity Framework Core context exposing AppState and Registration tables, configured through
 * options passed to its constructor.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using TracerPlus_DotNetCore.Models;

namespace TracerPlus_DotNetCore.TPCore
{
    public class TPCoreDataDbContext : DbContext
    {
        public TPCoreDataDbContext(DbContextOptions<TPCoreDataDbContext> options) : base(options)
        {
        }

        public DbSet<AppState> AppState { get; set; }

        public DbSet<Registration> Registration { get; set; }

        /// <summary>
        /// Adds nothing, so provider and connection settings must come from the injected options.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
        }
    }
}
