/*
 * Extends AutoMapper profiles with a shorthand that creates a source-to-destination map, accepting
 * only destinations with a parameterless constructor.
 */
using AutoMapper;

namespace LorbeRel.Infrastructure.AutoMap
{
    public static class MelranexMappingProfileExtensions
    {
        public static IMappingExpression<TSource, TDestination> SimpleMap<TSource, TDestination>(this Profile profile) where TDestination : new()
        {
            return profile.CreateMap<TSource, TDestination>();
        }
    }
}
