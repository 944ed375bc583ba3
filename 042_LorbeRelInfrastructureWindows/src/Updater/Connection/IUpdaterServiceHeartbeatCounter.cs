/*
 * Declares a two-method contract for reporting each outcome as success or failure.
 */
namespace LorbeRel.Infrastructure.Windows.Updater.Connection;

public interface IUpdaterServiceHeartbeatCounter
{
	void Success();

	void Fail();
}
