/*
 * Returns a channel name fixed at construction, with no lookup or persistence.
 */
using LorbeRel.Core.Interfaces.Updates;

namespace LorbeRel.Application.Core.Services.Updates
{
    public class UpdateChannel : IUpdateChannel
    {
        private readonly string _name;

        public UpdateChannel(string name)
        {
            _name = name;
        }

        public string Name()
        {
            return _name;
        }
    }
}
