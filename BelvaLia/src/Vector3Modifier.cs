/*
 * Declares a Modifier subclass that adds no members of its own.
 */
namespace BelvaLia
{
    public class Vector3Modifier : Modifier
    {
    }
}
