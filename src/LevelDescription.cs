using System.Collections.Generic;

/// <summary>
/// Defines what a level is composed of and data for it.
/// 
/// This is serialized in JSON, so don't change field names.
/// </summary>
public class EnemyCount
{
	public EnemyType EnemyType;
	public int Count;
}
/// <summary>
/// Field names are JSON keys, so renaming them breaks level files.
/// </summary>
public class LevelDescription
{
	public string PrefabName;
	public List<EnemyCount> EnemyCounts;
	public MetagameProgress ProgressTrigger;

	/// <summary>
	/// For grouping similar levels into categories. Despite this being a list, each level can only be
	/// assigned to one tag.
	/// </summary>
	public List<LevelTags> LevelTags;
}
