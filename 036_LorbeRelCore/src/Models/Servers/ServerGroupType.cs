/*
 * Group type record with an Id and named constants for its known Id values.
 */
namespace LorbeRel.Core.Models.Servers;

public class ServerGroupType
{
    public int Id { get; set; }

    public class Ids
    {
        public const int Legacy = 3;
        public const int Regions = 5;
    }
}
