/// <summary>
/// The namespace Jam.cs opens with a using directive; nothing in the tree takes a type from it.
/// </summary>
namespace Enums
{
}
