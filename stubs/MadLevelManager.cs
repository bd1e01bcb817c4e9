// Replacement for Mad Level Manager. The levels are read on first use from levels.txt beside the
// program, one a line: name;type;group;scene;arguments, then any extension scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace MadLevelManager
{
	public static class MadLevel
	{
		public enum Type { Other, Level }

		public static string currentLevelName, arguments;
		static int extensionsLoaded;
		static MadLevelConfiguration configuration;

		public static MadLevelConfiguration activeConfiguration =>
			configuration ??= MadLevelConfiguration.Read(Path.Combine(AppContext.BaseDirectory, "levels.txt"));

		static MadLevelConfiguration.Level current => activeConfiguration.FindLevelByName(currentLevelName);

		public static string currentGroupName => activeConfiguration.groups.First(g => g.id == current.groupId).name;

		public static bool hasExtension => current.extensions.Length > 0;

		public static bool CanContinue() => extensionsLoaded < current.extensions.Length;

		public static void Continue() => Application.LoadLevel(current.extensions[extensionsLoaded++]);

		public static bool HasNextInGroup(Type type) => NextInGroup(type) != null;

		public static void LoadNextInGroup(Type type) => LoadLevelByName(NextInGroup(type).name);

		static MadLevelConfiguration.Level NextInGroup(Type type)
		{
			MadLevelConfiguration.Level level = current;
			return activeConfiguration.levels.Where(l => l.groupId == level.groupId && l.type == type && l.order > level.order)
				.OrderBy(l => l.order).FirstOrDefault();
		}

		public static void LoadLevelByName(string levelName)
		{
			MadLevelConfiguration.Level level = activeConfiguration.FindLevelByName(levelName);
			currentLevelName = level.name;
			arguments = level.arguments;
			extensionsLoaded = 0;
			Application.LoadLevel(level.sceneName);
		}
	}

	public class MadLevelConfiguration
	{
		public class Group
		{
			public int id;
			public string name;
		}

		public class Level
		{
			public string name, sceneName, arguments;
			public string[] extensions;
			public MadLevel.Type type;
			public int groupId, order;
		}

		internal List<Group> groups = new List<Group>();
		public List<Level> levels = new List<Level>();

		public Level FindLevelByName(string name) => levels.Find(l => l.name == name);

		public Group FindGroupByName(string name) => groups.Find(g => g.name == name);

		internal static MadLevelConfiguration Read(string path)
		{
			MadLevelConfiguration configuration = new MadLevelConfiguration();
			foreach (string[] fields in File.ReadAllLines(path).Select(line => line.Split(';')))
			{
				Group group = configuration.FindGroupByName(fields[2]);
				if (group == null)
					configuration.groups.Add(group = new Group { id = configuration.groups.Count, name = fields[2] });
				configuration.levels.Add(new Level {
					name = fields[0], type = Enum.Parse<MadLevel.Type>(fields[1]), groupId = group.id,
					order = configuration.levels.Count, sceneName = fields[3], arguments = fields[4], extensions = fields[5..] });
			}
			return configuration;
		}
	}

	public static class MadLevelProfile
	{
		public static void SetCompleted(string levelName, bool completed) => PlayerPrefs.SetInt(levelName + "_completed", completed ? 1 : 0);
	}
}
