using LorbeRel.Core.Interfaces;

namespace LorbeRel.Core.Attributes
{
    /*
     * This analytics event is a special one and requires special treatment due to requirement that it should contain both Protocol and VpnTechnology individually.
     */
    public class ProtocolTechnologyAnalyticsDescription : MultiDescriptionAttribute
    {
        /// <summary>
        /// Each string passed here becomes one separate description, so Protocol and VpnTechnology
        /// can be reported individually.
        /// </summary>
        public ProtocolTechnologyAnalyticsDescription(params string[] descriptions):base(descriptions)
        {

        }
    }
}
