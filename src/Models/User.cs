/*
 * User entity mapped to the user table; birthday is kept as text, and the nullable fk_role_id key
 * makes the FkRole link to a Role optional.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FirstSlice.Models;

[Table("user")]
public class User
{
    [Column("id")]
    public int Id { get; set; }

    [Column("fullname")]
    public string Fullname { get; set; }

    [Column("birthday")]
    public string Birthday { get; set; }

    [Column("phonenumber")]
    public string Phonenumber { get; set; }

    [Column("address")]
    public string Address { get; set; }

    [Column("fk_role_id")]
    public int? FkRoleId { get; set; }

    public Role FkRole { get; set; }
}
