/*
 * Entity Framework Core context exposing users and roles, set up in OnConfiguring to use a
 * PostgreSQL database through the Npgsql provider.
 */
using Microsoft.EntityFrameworkCore;

namespace FirstSlice.Models;

public class FirstSliceContext : DbContext
{
    public DbSet<User> Users { get; set; }

    public DbSet<Role> Roles { get; set; }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        optionsBuilder.UseNpgsql("Host=localhost;Database=firstslice;Username=firstslice;Password=firstslice");
    }
}
