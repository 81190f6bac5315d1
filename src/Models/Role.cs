/*
 * Role entity mapped to the role table's id and name columns.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FirstSlice.Models;

[Table("role")]
public class Role
{
    [Column("id")]
    public int Id { get; set; }

    [Column("name")]
    public string Name { get; set; }
}
