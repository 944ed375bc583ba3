/*
 * Entry for one server, using its name as both label and id. It wraps the server description and
 * exposes the id, load and overload state for display.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public class AutoConnectServer : AutoConnectGroupItem
    {
        private readonly ServerDescription _description;

        public AutoConnectServer(ServerDescription description)
            : base(description.Name, "server", description.Name)
        {
            _description = description;
        }

        public string ServerId => _description.Id.ToString();

        public string Load => _description.Load.ToString();
        /// <summary>
        /// Evaluated from the description on every read.
        /// </summary>
        public bool IsOverloaded
        {
            get => _description.IsOverloaded();
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
