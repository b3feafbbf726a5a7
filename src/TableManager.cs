/*
 * Owns the game's text tables as a singleton. The message table exists from construction, while
 * the tutorial, menu text and temple name tables stay null until their load method creates them.
 * Clear drops the optional tables, and Reload rebuilds whichever were present before.
 */
using UnityEngine;

public class TableManager : Singleton<TableManager>
{
	public TableManager()
	{
		MessageTable = new MessageDataTable();
		TutorialTable = null;
        MenuTextTable = null;
        TempleNameTable = null;
    }

	public MessageDataTable MessageTable { get; private set; }
	public TutorialTable TutorialTable { get; private set; }
    public MenuTextTable MenuTextTable { get; private set; }
    public TempleNameTable TempleNameTable { get; private set; }

    public void Load()
	{
		MessageTable.Load(Utility.GetMessageTablePath());
	}

	public void LoadTutorial()
	{
		TutorialTable = new TutorialTable();
		TutorialTable.Load(Utility.GetMessageTablePath());
	}

	/// <summary>
	/// Creates the menu and temple name tables together, reusing existing instances after emptying
	/// them.
	/// </summary>
	public void LoadMenuText()
    {
        if (MenuTextTable == null)
        {
            MenuTextTable = new MenuTextTable();
        }

        if(TempleNameTable == null)
        {
            TempleNameTable = new TempleNameTable();
        }
        
        MenuTextTable.Clear();
        MenuTextTable.Load(Utility.GetMessageTablePath());

        TempleNameTable.Clear();
        TempleNameTable.Load(Utility.GetMessageTablePath());
    }

	/// <summary>
	/// The message table instance is kept and only emptied; the other tables are set to null.
	/// </summary>
	public void Clear()
	{
		MessageTable.Clear();
		ClearTutorial();
        ClearMenuText();
    }

	public void ClearTutorial()
	{
		if (TutorialTable != null)
		{
			TutorialTable.Clear();
			TutorialTable = null;
		}
	}

    public void ClearMenuText()
    {
        ClearMenuTextTable();
        ClearTempleNameTable();
    }

    public void ClearMenuTextTable()
    {
        if (MenuTextTable == null)
        {
            return;
        }

        MenuTextTable.Clear();
        MenuTextTable = null;
    }

    public void ClearTempleNameTable()
    {
        if (TempleNameTable == null)
        {
            return;
        }

        TempleNameTable.Clear();
        TempleNameTable = null;
    }

	public void Reload()
	{
		// Only tutorial and menu text presence are recorded, so the temple name table comes back
		// only when the menu text table was present, because LoadMenuText loads both.
		bool hasTutorial = (TutorialTable != null);
		bool hasMenuText = (MenuTextTable != null);

		Clear();
		Load();

		if (hasTutorial)
		{
			LoadTutorial();
		}

        if (hasMenuText)
        {
            LoadMenuText();
        }
    }
}
