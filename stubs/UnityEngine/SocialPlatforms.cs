// Stand-in for the Unity 4.6 engine's social platform (UnityEngine.Social, UnityEngine.SocialPlatforms):
// a sign-in and leaderboard server. Sign-in succeeds for one local user and lasts a run; each board
// keeps every user's best score in a plain text file that the host names, one "board<TAB>user<TAB>score" a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		long value { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		IScore localUserScore { get; }
		void SetUserFilter(string[] userIDs);
		void LoadScores(Action<bool> callback);
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	// The platform the game picks on iOS; here every platform is the server above.
	public class GameCenterPlatform
	{
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private class LocalUser : ILocalUser
		{
			public bool authenticated;

			public string id
			{
				get { return "local"; }
			}

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback(true);
			}
		}

		private class Score : IScore
		{
			public long value { get; set; }
		}

		private class Leaderboard : ILeaderboard
		{
			private string[] users = new string[0];

			public string id { get; set; }
			public IScore localUserScore { get; private set; }

			public void SetUserFilter(string[] userIDs)
			{
				users = userIDs;
			}

			public void LoadScores(Action<bool> callback)
			{
				if (!user.authenticated || Array.IndexOf(users, user.id) < 0)
				{
					callback(false);
					return;
				}
				Score s = new Score();
				Dictionary<string, long> board;
				long best;
				if (boards.TryGetValue(id, out board) && board.TryGetValue(user.id, out best))
				{
					s.value = best;
				}
				localUserScore = s;
				callback(true);
			}
		}

		private static LocalUser user = new LocalUser();
		private static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
		private static string file;

		public static ILocalUser localUser
		{
			get { return user; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!user.authenticated)
			{
				callback(false);
				return;
			}
			if (!boards.ContainsKey(board))
			{
				boards[board] = new Dictionary<string, long>();
			}
			long best;
			if (!boards[board].TryGetValue(user.id, out best) || score > best)
			{
				boards[board][user.id] = score;
				Save();
			}
			callback(true);
		}

		public static ILeaderboard CreateLeaderboard()
		{
			return new Leaderboard();
		}

		public static void ShowLeaderboardUI()
		{
			Host.output("leaderboards: " + boards.Count);
			foreach (KeyValuePair<string, Dictionary<string, long>> board in boards)
			{
				foreach (KeyValuePair<string, long> score in board.Value)
				{
					Host.output("leaderboard " + board.Key + ": " + score.Key + " " + score.Value);
				}
			}
		}

		// Host side: a new run starts signed out, with the boards kept in the given file.
		public static void Open(string path)
		{
			user = new LocalUser();
			boards.Clear();
			file = path;
			if (!File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (!boards.ContainsKey(parts[0]))
				{
					boards[parts[0]] = new Dictionary<string, long>();
				}
				boards[parts[0]][parts[1]] = long.Parse(parts[2], CultureInfo.InvariantCulture);
			}
		}

		private static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, Dictionary<string, long>> board in boards)
			{
				foreach (KeyValuePair<string, long> score in board.Value)
				{
					lines.Add(board.Key + "\t" + score.Key + "\t" + score.Value.ToString(CultureInfo.InvariantCulture));
				}
			}
			File.WriteAllLines(file, lines);
		}
	}
}
