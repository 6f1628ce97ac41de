// A stand-in for Steamworks.NET (the C# wrapper of the Steam API), with only what src/SteamPower.cs calls:
// a local Steam client with in-memory leaderboards. SteamAPI.Init signs in one local user (it fails while ClientRunning is false); before Init (and
// after Shutdown) calls fail as on a machine without Steam: they return invalid handles. Each API call returns
// a new SteamAPICall_t; its result reaches the CallResult Set for it on the next SteamAPI.RunCallbacks().
// Leaderboards live for the process (SteamAPI.Reset clears them for tests).
using System;
using System.Collections.Generic;
using System.Text;

namespace Steamworks
{
	public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

	public enum ELeaderboardDataRequest
	{
		k_ELeaderboardDataRequestGlobal = 0,
	}

	public enum ELeaderboardUploadScoreMethod
	{
		k_ELeaderboardUploadScoreMethodForceUpdate = 2,
	}

	public struct SteamAPICall_t
	{
		public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
		public ulong m_SteamAPICall;
		public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
		public override string ToString() { return m_SteamAPICall.ToString(); }
	}

	public struct SteamLeaderboard_t
	{
		public ulong m_SteamLeaderboard;
		public SteamLeaderboard_t(ulong value) { m_SteamLeaderboard = value; }
		public override string ToString() { return m_SteamLeaderboard.ToString(); }
	}

	public struct SteamLeaderboardEntries_t
	{
		public ulong m_SteamLeaderboardEntries;
		public SteamLeaderboardEntries_t(ulong value) { m_SteamLeaderboardEntries = value; }
	}

	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong value) { m_SteamID = value; }
	}

	public struct LeaderboardEntry_t
	{
		public CSteamID m_steamIDUser;
		public int m_nGlobalRank;
		public int m_nScore;
	}

	public struct LeaderboardFindResult_t
	{
		public const int k_iCallback = 1104;
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public byte m_bLeaderboardFound;
	}

	public struct LeaderboardScoresDownloaded_t
	{
		public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
		public int m_cEntryCount;
	}

	public struct LeaderboardScoreUploaded_t
	{
		public const int k_iCallback = 1106;
		public byte m_bSuccess;
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public int m_nScore;
		public byte m_bScoreChanged;
		public int m_nGlobalRankNew;
		public int m_nGlobalRankPrevious;
	}

	public struct NumberOfCurrentPlayers_t
	{
		public const int k_iCallback = 1107;
		public byte m_bSuccess;
		public int m_cPlayers;
	}

	public static class Packsize
	{
		/// <summary>
		/// Always true in this stub; Steamworks.NET's Packsize.Test checks that its struct packing
		/// matches the platform's and can return false.
		/// </summary>
		public static bool Test() { return true; }
	}

	public abstract class CallResult
	{
		internal abstract void OnRunCallResult(object result);
	}

	public sealed class CallResult<T> : CallResult where T : struct
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		APIDispatchDelegate m_Func;
		SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

		public static CallResult<T> Create(APIDispatchDelegate func) { return new CallResult<T> { m_Func = func }; }

		// Listens for the result of hAPICall; a CallResult waits for one call at a time, so this drops the previous one.
		public void Set(SteamAPICall_t hAPICall)
		{
			if (m_hAPICall.m_SteamAPICall != 0)
				SteamAPI.Unlisten(m_hAPICall, this);
			m_hAPICall = hAPICall;
			if (hAPICall.m_SteamAPICall != 0)
				SteamAPI.Listen(hAPICall, this);
		}

		internal override void OnRunCallResult(object result)
		{
			m_hAPICall = SteamAPICall_t.Invalid;
			// bIOFailure is always false here, while Steamworks.NET passes true when the call's
			// result could not be read.
			m_Func((T)result, false);
		}
	}

	public static class SteamAPI
	{
		internal static readonly CSteamID LocalUser = new CSteamID(76561197960265729UL);	// individual account 1

		internal static bool s_bInitialized;
		internal static SteamAPIWarningMessageHook_t s_WarningHook;
		static ulong s_nNextCall = 1;
		static readonly List<KeyValuePair<ulong, object>> s_Completed = new List<KeyValuePair<ulong, object>>();
		static readonly Dictionary<ulong, CallResult> s_Listeners = new Dictionary<ulong, CallResult>();

		// False runs as on a machine where Steam is not running: Init fails. Reset sets it back.
		public static bool ClientRunning = true;

		public static bool Init()
		{
			s_bInitialized = ClientRunning;
			return s_bInitialized;
		}

		public static void Shutdown()
		{
			s_bInitialized = false;
			s_WarningHook = null;
			s_Completed.Clear();
			s_Listeners.Clear();
			SteamUserStats.FreeDownloads();
		}

		// Delivers the results completed so far; calls made by the handlers are delivered on the next run.
		public static void RunCallbacks()
		{
			if (!s_bInitialized)
				return;
			KeyValuePair<ulong, object>[] ready = s_Completed.ToArray();
			s_Completed.Clear();
			foreach (KeyValuePair<ulong, object> done in ready)
			{
				CallResult listener;
				if (!s_Listeners.TryGetValue(done.Key, out listener))
					continue;	// nobody listens for it: the result is dropped
				s_Listeners.Remove(done.Key);
				listener.OnRunCallResult(done.Value);
			}
		}

		// For tests: shuts the client down and forgets every leaderboard.
		public static void Reset()
		{
			Shutdown();
			ClientRunning = true;
			SteamUserStats.ClearLeaderboards();
			s_nNextCall = 1;
		}

		internal static SteamAPICall_t Complete(object result)
		{
			SteamAPICall_t call = new SteamAPICall_t(s_nNextCall++);
			s_Completed.Add(new KeyValuePair<ulong, object>(call.m_SteamAPICall, result));
			return call;
		}

		internal static void Listen(SteamAPICall_t call, CallResult listener) { s_Listeners[call.m_SteamAPICall] = listener; }

		internal static void Unlisten(SteamAPICall_t call, CallResult listener)
		{
			CallResult current;
			if (s_Listeners.TryGetValue(call.m_SteamAPICall, out current) && current == listener)
				s_Listeners.Remove(call.m_SteamAPICall);
		}

		internal static void Warn(string text)
		{
			if (s_WarningHook != null)
				s_WarningHook(1, new StringBuilder(text));
		}
	}

	public static class SteamClient
	{
		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
		{
			if (SteamAPI.s_bInitialized)
				SteamAPI.s_WarningHook = pFunction;
		}
	}

	public static class SteamController
	{
		static bool s_bInitialized;

		public static bool Init(string pchAbsolutePathToControllerConfigVDF)
		{
			// The config path is ignored: this stub succeeds whenever SteamAPI is up, whereas
			// Steamworks.NET hands the path to Steam.
			s_bInitialized = SteamAPI.s_bInitialized;
			return s_bInitialized;
		}

		public static bool Shutdown()
		{
			bool wasInitialized = s_bInitialized;
			s_bInitialized = false;
			return wasInitialized;
		}
	}

	public static class SteamUserStats
	{
		class Entry
		{
			public CSteamID User;
			public int Score;
			public long Order;	// when the score was set: ties rank the earlier one first
		}

		class Leaderboard
		{
			public string Name;
			public readonly List<Entry> Entries = new List<Entry>();	// kept ranked: best score first

			public int RankOf(CSteamID user)
			{
				for (int i = 0; i < Entries.Count; i++)
					if (Entries[i].User.m_SteamID == user.m_SteamID)
						return i + 1;
				return 0;
			}

			public void Rank()
			{
				Entries.Sort((a, b) => a.Score != b.Score ? b.Score.CompareTo(a.Score) : a.Order.CompareTo(b.Order));
			}
		}

		static readonly List<Leaderboard> s_Leaderboards = new List<Leaderboard>();	// handle = index + 1
		static readonly Dictionary<ulong, LeaderboardEntry_t[]> s_Downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();
		static ulong s_nNextDownload = 1;
		static long s_nNextOrder = 1;

		internal static void FreeDownloads()
		{
			s_Downloads.Clear();
		}

		internal static void ClearLeaderboards()
		{
			s_Leaderboards.Clear();
			s_nNextDownload = 1;
			s_nNextOrder = 1;
		}

		static Leaderboard Find(SteamLeaderboard_t hSteamLeaderboard)
		{
			ulong handle = hSteamLeaderboard.m_SteamLeaderboard;
			if (handle == 0 || handle > (ulong)s_Leaderboards.Count)
				return null;
			return s_Leaderboards[(int)handle - 1];
		}

		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
		{
			if (!SteamAPI.s_bInitialized)
				return SteamAPICall_t.Invalid;
			int index = s_Leaderboards.FindIndex(b => b.Name == pchLeaderboardName);
			// A missing board is created and reported found, unlike Steam's FindLeaderboard, which
			// creates none and sets m_bLeaderboardFound to 0; only FindOrCreateLeaderboard creates
			// one there.
			if (index < 0)
			{
				s_Leaderboards.Add(new Leaderboard { Name = pchLeaderboardName });
				index = s_Leaderboards.Count - 1;
			}
			LeaderboardFindResult_t result = new LeaderboardFindResult_t();
			result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)index + 1);
			result.m_bLeaderboardFound = 1;
			return SteamAPI.Complete(result);
		}

		// ForceUpdate: the local user's score becomes nScore, better or not. Score details are not kept.
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			if (!SteamAPI.s_bInitialized)
				return SteamAPICall_t.Invalid;
			// The upload method is ignored, so every upload replaces the score; Steam's KeepBest
			// method would keep a better earlier score.
			LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t();
			result.m_hSteamLeaderboard = hSteamLeaderboard;
			result.m_nScore = nScore;
			Leaderboard board = Find(hSteamLeaderboard);
			if (board == null)
			{
				SteamAPI.Warn("UploadLeaderboardScore: invalid leaderboard handle");
				return SteamAPI.Complete(result);	// m_bSuccess = 0
			}

			int previousRank = board.RankOf(SteamAPI.LocalUser);
			Entry entry = previousRank > 0 ? board.Entries[previousRank - 1] : null;
			if (entry == null)
			{
				entry = new Entry { User = SteamAPI.LocalUser };
				board.Entries.Add(entry);
			}
			result.m_bScoreChanged = (byte)(previousRank == 0 || entry.Score != nScore ? 1 : 0);
			entry.Score = nScore;
			entry.Order = s_nNextOrder++;
			board.Rank();
			result.m_bSuccess = 1;
			result.m_nGlobalRankPrevious = previousRank;
			result.m_nGlobalRankNew = board.RankOf(SteamAPI.LocalUser);
			return SteamAPI.Complete(result);
		}

		// Global: ranks nRangeStart..nRangeEnd (1 = best).
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			if (!SteamAPI.s_bInitialized)
				return SteamAPICall_t.Invalid;
			LeaderboardScoresDownloaded_t result = new LeaderboardScoresDownloaded_t();
			Leaderboard board = Find(hSteamLeaderboard);
			if (board == null)
			{
				SteamAPI.Warn("DownloadLeaderboardEntries: invalid leaderboard handle");
				return SteamAPI.Complete(result);
			}

			// eLeaderboardDataRequest is ignored, so ranks are always read globally, with no
			// around-user or friends views.
			List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
			for (int rank = Math.Max(nRangeStart, 1); rank <= Math.Min(nRangeEnd, board.Entries.Count); rank++)
			{
				Entry e = board.Entries[rank - 1];
				entries.Add(new LeaderboardEntry_t { m_steamIDUser = e.User, m_nGlobalRank = rank, m_nScore = e.Score });
			}
			ulong handle = s_nNextDownload++;
			s_Downloads[handle] = entries.ToArray();
			result.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(handle);
			result.m_cEntryCount = entries.Count;
			return SteamAPI.Complete(result);
		}

		// pDetails is 0: no score details are kept.
		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, out int pDetails, int cDetailsMax)
		{
			pLeaderboardEntry = default(LeaderboardEntry_t);
			pDetails = 0;
			LeaderboardEntry_t[] entries;
			if (!SteamAPI.s_bInitialized || !s_Downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out entries))
				return false;
			pLeaderboardEntry = entries[index];
			return true;
		}

		public static SteamAPICall_t GetNumberOfCurrentPlayers()
		{
			if (!SteamAPI.s_bInitialized)
				return SteamAPICall_t.Invalid;
			// Always one player, where Steam reports how many are playing the game now.
			return SteamAPI.Complete(new NumberOfCurrentPlayers_t { m_bSuccess = 1, m_cPlayers = 1 });
		}
	}
}
