/*
 * Declares an empty class with no fields, properties or methods.
 */
namespace EVDEFEN.Commons.Core.Net.Protocols
{
    public class Npap
    {
    }
}
