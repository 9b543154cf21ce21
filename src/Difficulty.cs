/*
 * Difficulty settings as int-backed enum values, with Incomplete set to -1.
 */
namespace Badass
{
    public enum Difficulty
    {
        Easy = 99,
        Normal = 5,
        Hard = 0,
        Incomplete = -1
    };

}
