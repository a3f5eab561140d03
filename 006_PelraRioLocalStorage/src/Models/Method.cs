/*
 * Row of the Methods table, with its columns explicitly named MethodId and MethodName. The key
 * auto-increments.
 */
using SQLite;
using TableAttribute = SQLite.TableAttribute;

namespace PelraRio.LocalStorage.Models
{
    [Table("Methods")]
    public class Method
    {
        [AutoIncrement, PrimaryKey]
        [Column("MethodId")]
        public int MethodId { get; set; }

        [Column("MethodName")]
        public string MethodName { get; set; }
    }
}
