namespace FendaTo.Worker
{
	/// <summary>
	/// Interface for starting a worker
	/// </summary>
	public interface IWorkerStarter
	{
		/// <summary>
		/// Start the Moose worker thread.  If the database exists it will load the existing config from the database and use that.
		/// </summary>
		/// <param name="databaseLocation">Path to SQLite database that will store moose configuration</param>
		/// <param name="endpoint">Messaging server endpoint.</param>
		/// <param name="sendEvents">Whether to start sending events immediately. Ignored if the database already exists.</param>
		/// <param name="singleInterval">[s] maximum send interval between messages of identical kind and ID. Usually 10-30s.</param>
		/// <param name="sequenceInterval">[s] maximum send interval between messages of the same sequence (e.g. COLONEL-LOCATION-ID). Usually around 3600s.</param>
		/// <returns>result of the call to start the worker</returns>
		WorkerResult StartWorker(string databaseLocation, string endpoint, bool sendEvents, uint singleInterval, uint sequenceInterval);

		/// <summary>
		/// As above, with the number of events sent in one batch and whether the sent data is compressed.
		/// </summary>
		WorkerResult StartWorker(string databaseLocation, string endpoint, bool sendEvents, uint singleInterval, uint sequenceInterval, uint batchSize, bool dataCompression);

		/// <summary>
		/// Set whether to send events
		/// </summary>
		/// <param name="sendEvents">whether to send events</param>
		/// <returns>result</returns>
		WorkerResult SetSendEvents(bool sendEvents);
	}
}
