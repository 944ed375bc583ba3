/*
 * Separator group with the fixed name and id "label" and the icon id "non".
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public class AutoConnectLabelGroup : AutoConnectGroup
    {
        public AutoConnectLabelGroup()
            : base("label", "non", "label")
        {
        }

        /// <summary>
        /// Has no entries, so asking for them throws.
        /// </summary>
        public override Task<IEnumerable<AutoConnectGroupItem>>  GetItems()
        {
            throw new NotSupportedException();
        }
    }
}
