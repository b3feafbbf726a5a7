namespace Game.Map.Editor
{
	/// <summary>
	/// The properties of one editor node. An ID of -1 means the node has none of that object.
	/// </summary>
	public class UINodeData
	{
		public bool	IsStart{ get; set; }
		public bool	IsGoal{ get; set; }
		public int	ViewID{ get; set; }
		public int	UniqueID{ get; set; }
		public int	GhostID{ get; set; }

		public bool	HasView{ get{ return ViewID >= 0; } }
		public bool	HasUnique{ get{ return UniqueID >= 0; } }
		public bool	HasGhost{ get{ return GhostID >= 0; } }

		public UINodeData()
		{
			Reset();
		}

		public void Reset()
		{
			IsStart		= false;
			IsGoal		= false;
			ViewID		= -1;
			UniqueID	= -1;
			GhostID		= -1;
		}

		/// <summary>
		/// The tags in MapData's cell format, e.g. "_s_v2"; empty when nothing is set. The room ID
		/// goes in front of it.
		/// </summary>
		public override string ToString()
		{
			string text = string.Empty;
			if(IsStart)
			{
				text += CreateTag(MapData._TAG_START, string.Empty);
			}
			if(IsGoal)
			{
				text += CreateTag(MapData._TAG_GOAL, string.Empty);
			}
			if(HasView)
			{
				text += CreateTag(MapData._TAG_LOCATOR, ViewID.ToString());
			}
			if(HasUnique)
			{
				text += CreateTag(MapData._TAG_UNIQUE, UniqueID.ToString());
			}
			if(HasGhost)
			{
				text += CreateTag(MapData._TAG_GHOST, GhostID.ToString());
			}
			return text;
		}

		private static string CreateTag(char tag, string id)
		{
			return MapData._SEPARATOR.ToString() + tag + id;
		}
	}
}
