// Stand-in for the sync-server client in BioLayerAdapter (the server is outside this tree), as 010's
// MiSync dialog calls it: no sync account is registered here, so there is no ID to sync with, and
// a server step answers that the server is not reachable.
using System;
using System.Collections.Generic;

namespace BioLayerAdapter
{
	public enum SyncErrorType
	{
		SyncNone, SyncSvrIsInUse, SyncSvrNotReachable, SyncResponseFormat, SyncServerError, SyncPartialFailure,
		SyncServerBusy, SyncMaintenance, SyncQuotaDevices, SyncQuotaUsers, SyncDeviceDisabled, SyncDevicePurged,
		SyncNoSubscription, SyncNoUser, SyncTooManyRequests, SyncAlreadyExists, SyncPasswordNotMatch, SyncClientError
	}

	public enum SyncClassType { SyncClassNone }

	public enum SyncEventType { SyncEventStart, SyncEventProgress, SyncEventEnd }

	public enum SyncOperationType { SyncOperationInit, SyncOperationAnalyze, SyncOperationSync }

	public class SyncID
	{
		public int IsLogoned;
	}

	public class SyncEventArgs : EventArgs
	{
		public SyncEventType EventType;
		public SyncOperationType OperationType;
		public int Progress;
	}

	public delegate void SyncCallbackEventHandler(object sender, SyncEventArgs e);

	public partial class BioLayer
	{
		public event SyncCallbackEventHandler SyncCallback;

		/// <summary>The user's sync accounts: none.</summary>
		public bool GetSyncID(ref List<SyncID> syncIDs) { return false; }

		public bool QuerySyncID(ref List<SyncID> syncIDs) { return false; }

		public SyncErrorType OpenSyncServerWithCallback(SyncID syncID) { return SyncErrorType.SyncSvrNotReachable; }

		public SyncErrorType AnalyzeSyncServerWithCallback(SyncClassType syncClass) { return SyncErrorType.SyncSvrNotReachable; }

		public SyncErrorType SynchronizeSyncServerWithCallback() { return SyncErrorType.SyncSvrNotReachable; }

		public SyncErrorType CloseSyncServerWithCallback() { return SyncErrorType.SyncNone; }
	}
}
