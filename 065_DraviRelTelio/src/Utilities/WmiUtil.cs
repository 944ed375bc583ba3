/*
 * Runs WQL SELECT * queries by class name and returns the results wrapped in WmiObjWrapper.
 * GetObjectsMapped maps each object in parallel while keeping query order, and GetObjectIndexed
 * pairs each object with a uint property and sorts by it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace DraviRel.Telio.Utilities
{
    public static class WmiUtil
    {
        /// <summary>
        /// The using declarations dispose the searcher and the collection when the method returns;
        /// the array keeps the wrappers built while iterating.
        /// </summary>
        internal static WmiObjWrapper[] GetObjects(string instanceType)
        {
            using ManagementObjectSearcher adaptersConfigSearcher = new ManagementObjectSearcher($"SELECT * FROM {instanceType}");
            using ManagementObjectCollection adaptersConfigCollection = adaptersConfigSearcher.Get();
            var adaptersConfigIndexedList = new List<WmiObjWrapper>();

            foreach (var mbo in adaptersConfigCollection)
            {
                adaptersConfigIndexedList.Add(new WmiObjWrapper((ManagementObject)mbo));
            }

            return adaptersConfigIndexedList.ToArray();
        }

        /// <summary>
        /// AsOrdered keeps the output in query order despite parallel mapping, so the mapper may
        /// run on several threads at once and must not rely on shared mutable state.
        /// </summary>
        public static TMappedValue[] GetObjectsMapped<TMappedValue>(
            string instanceType,
            Func<WmiObjWrapper, TMappedValue> mapper) =>
            GetObjects(instanceType).AsParallel().AsOrdered().Select(v => mapper(v)).ToArray();


        public static (uint, WmiObjWrapper)[] GetObjectIndexed(string instanceType, string propertyName)
        {
            uint KeySelector((uint, WmiObjWrapper) v) => v.Item1;

            // OrderBy is stable, so objects with equal keys keep query order; a missing property
            // reads as 0 and sorts first.
            return GetObjectsMapped(
                    instanceType,
                    netObj => (netObj.Uint32Key(propertyName), netObj))
                .OrderBy(KeySelector)
                .ToArray();
        }
    }
}
