namespace FenleLio.ProductModel
{
	/// <summary>
	/// Handles the completion of a simulation.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The event data.</param>
	public delegate void SimulationCompletedEventHandler(object sender, SimulationEventArgs e);

	/// <summary>
	/// How a simulation ended.
	/// </summary>
	public enum SimulationCompletion
	{
		/// <summary>The simulation crashed.</summary>
		Crashed = -3,

		/// <summary>The simulation was aborted.</summary>
		Aborted = -2,

		/// <summary>The time limit of the simulation expired.</summary>
		TimeLimitExpired = -1,

		/// <summary>The simulation completed successfully.</summary>
		CompletedSuccessfully = 0,

		/// <summary>The simulation has not completed.</summary>
		NotCompleted = 1,

		/// <summary>The outcome is not known.</summary>
		Unknown = 2,
		/// <summary>The run reached its end time; the same as CompletedSuccessfully.</summary>
		Completed = CompletedSuccessfully,
		/// <summary>The run reached its end time with objectives still to be optimized.</summary>
		PendingOptimization = 3,
		/// <summary>The run was cancelled before it ended.</summary>
		Cancelled = -4,
	}

	/// <summary>
	/// The running status of a simulation.
	/// </summary>
	public enum SimulationStatus
	{
		/// <summary>Stopped.</summary>
		Stopped = 0,

		/// <summary>Recording.</summary>
		Recording = 1,

		/// <summary>Recording, paused.</summary>
		RecordingPaused = 2,

		/// <summary>Recording synchronously.</summary>
		RecordingSynchronous = 3,

		/// <summary>Recording synchronously, paused.</summary>
		RecordingSynchronousPaused = 4,

		/// <summary>Stopping.</summary>
		Stopping = 5,

		/// <summary>
		/// The names the simulation views of part 008 use: Ready is stopped (ready to record), Running
		/// recording synchronously, Paused a paused recording, InManualStep a paused synchronous
		/// recording (as left by a synchronous Step).
		/// </summary>
		Ready = Stopped,
		Running = RecordingSynchronous,
		Paused = RecordingPaused,
		InManualStep = RecordingSynchronousPaused,
	}
}
