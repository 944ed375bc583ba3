// Stand-in for the analytics worker's native library, which this build does not hold: the worker
// is never started and every request answers that it is not initialized.
namespace FendaTo.Worker
{
	public class WorkerStarter : IWorkerStarter
	{
		public WorkerResult StartWorker(string databaseLocation, string endpoint, bool sendEvents, uint singleInterval, uint sequenceInterval)
			=> WorkerResult.NotInitialized;

		public WorkerResult StartWorker(string databaseLocation, string endpoint, bool sendEvents, uint singleInterval, uint sequenceInterval, uint batchSize, bool dataCompression)
			=> WorkerResult.NotInitialized;

		public WorkerResult SetSendEvents(bool sendEvents) => WorkerResult.NotInitialized;
	}
}
