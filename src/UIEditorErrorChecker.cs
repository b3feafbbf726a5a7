/*
 * Validates the node grid of a map editor before export and builds one message listing every
 * problem found. CheckAllErrors runs five independent checks, each scanning every cell through the
 * node manager and appending its own line to the shared message. The ghost and view checks gather
 * IDs and share the duplicate search and message helpers. The node manager reference is set in the
 * constructor and cleared by Dispose, so the checker is meant for a single using block.
 */
using System.Collections.Generic;

public class UIEditorErrorChecker : System.IDisposable
{
    private enum DataType
    {
        Ghost,
        Unique,
        View,
        Max,
    }
    /// <summary>
    /// Upper limit on unique cells; the check fails only when the count goes above it.
    /// </summary>
    private const int _UNIQUE_COUNT = 3;

    private UINodeManager m_nodeManager;
    public UIEditorErrorChecker( UINodeManager nodeManager)
    {
        m_nodeManager = nodeManager;
    }

    public void Dispose()
    {
        m_nodeManager = null;
    }

    public bool CheckAllErrors(out string message)
    {
        bool isError = false;

        message = "Error! \n";
        // Each check is written before "|| isError" so it always runs; putting isError first would
        // short-circuit and skip later checks once one had failed, leaving their lines out of the
        // message.
        isError = HasGhostError(ref message) || isError;
        isError = HasUniqueError(ref message) || isError;
        isError = HasStartError(ref message)  || isError;
        isError = HasGoalError(ref message)   || isError;
        isError = HasViewPointError(ref message) || isError;

        return isError;
    }


    #region Ghost Error
    private bool HasGhostError(ref string message)
    {
        List<int> ghostIDs = new List<int>();
        int rowCount        = m_nodeManager.RowCount;
        int columnCount     = m_nodeManager.ColumnCount;
		for(int row = 0; row < rowCount; ++row)
		{
			for(int column = 0; column < columnCount; ++column)
			{
				UINode node = m_nodeManager.GetNode(column, row);
				if(node.Data.HasGhost)
				{
                    ghostIDs.Add(node.Data.GhostID);
				}

			}
        }

        // A single ghost is itself an error, while zero ghosts or two or more distinct IDs pass.
        if(ghostIDs.Count == 1)
        {
            message += "- Only one ghost ID was found! \n";
            return true;
        }

        List<int> duplicated = new List<int>();
        if(HasInvalidID(ghostIDs, ref duplicated))
        {
            message += CreateDuplicatedMessage( "Ghost", duplicated);
            return true;
        }

        return false;
    }
    #endregion

    /// <summary>
    /// Fills duplicates with each ID that occurs more than once, listed once each in order of first
    /// appearance, and reports whether any were found. For example, [3, 5, 3, 3] gives [3]. Every
    /// element triggers a full count over the list, so cost grows with the square of the list
    /// length.
    /// </summary>
    private bool HasInvalidID( List<int> idList, ref List<int> duplicates)
    {
        // The list is cleared first because callers pass it in by reference to be filled.
        duplicates.Clear();
        
        int count = idList.Count;
        for( int i = 0; i < count; ++i)
        {
            int occurrences = FindIndexCount(idList, idList[i]);
            if(occurrences > 1 && duplicates.Contains(idList[i]) == false)
            {
                duplicates.Add(idList[i]);
            }
        }

        return duplicates.Count > 0;
    }

    /// <summary>
    /// Builds a line such as "- Duplicate in View ID! : 2, 7, " with a comma after every entry,
    /// including the last.
    /// </summary>
    private string CreateDuplicatedMessage(string typeText, List<int> duplicates)
    {
        string message = "- Duplicate in " + typeText + " ID! : ";
        int count = duplicates.Count;
        for(int i = 0; i < count; ++i)
        {
            message += duplicates[i].ToString() + ", ";
        }

        message += "\n";

        return message;
    }

    private int FindIndexCount(List<int> idList, int id)
    {
        int occurrences = 0;
        int count = idList.Count;
		for(int i = 0; i < count; ++i)
		{
            if(idList[i] == id)
            {
                occurrences++;
            }
		}

        return occurrences;
    }

    #region Unique Error
    private bool HasUniqueError(ref string message)
    {
        int counter = 0;
        int rowCount        = m_nodeManager.RowCount;
        int columnCount     = m_nodeManager.ColumnCount;
		for(int row = 0; row < rowCount; ++row)
		{
			for(int column = 0; column < columnCount; ++column)
			{
                UINode node = m_nodeManager.GetNode(column, row);
                if(node.Data.HasUnique == false)
                {
                    continue;
                }
                counter++;
				
			}
        }

        // Exactly _UNIQUE_COUNT unique cells, or fewer, including none, are accepted.
        if(counter > _UNIQUE_COUNT)
        {
            message += "- There are more than " + _UNIQUE_COUNT + " Uniqeu! \n";
            return true;
        }

        return false;
    }

    private bool HasStartError(ref string message)
    {
        int counter = 0;
        int rowCount        = m_nodeManager.RowCount;
        int columnCount     = m_nodeManager.ColumnCount;
		for(int row = 0; row < rowCount; ++row)
		{
			for(int column = 0; column < columnCount; ++column)
			{
                UINode node = m_nodeManager.GetNode(column, row);
                if(node.Data.IsStart == false)
                {
                    continue;
                }

                counter++;
				
			}
        }

        // Exactly one start is required, as for the goal.
        if(counter != 1)
        {
            message += "- There are " + counter.ToString() + " Start \n";
            return true;
        }

        return false;
    }
	#endregion
	/// <summary>
	/// Fails if any goal cell also has a view, returning at once without counting the remaining
	/// goals, and otherwise requires exactly one goal.
	/// </summary>
	private bool HasGoalError(ref string message)
    {
        int counter = 0;
        int rowCount        = m_nodeManager.RowCount;
        int columnCount     = m_nodeManager.ColumnCount;
		for(int row = 0; row < rowCount; ++row)
		{
			for(int column = 0; column < columnCount; ++column)
			{
                UINode node = m_nodeManager.GetNode(column, row);
                if(node.Data.IsGoal == false)
                {
                    continue;
                }

                if(node.Data.HasView)
                {
                    message += "- Goal Contains View! \n";
                    return true;
                }

                counter++;
				
			}
        }

        if(counter != 1)
        {
            message += "- There are " + counter.ToString() + " Goals \n";
            return true;
        }

        return false;
    }
    
    private bool HasViewPointError(ref string message)
    {
        List<int> viewPoints = new List<int>();
        int rowCount        = m_nodeManager.RowCount;
        int columnCount     = m_nodeManager.ColumnCount;
		for(int row = 0; row < rowCount; ++row)
		{
			for(int column = 0; column < columnCount; ++column)
			{
				UINode node = m_nodeManager.GetNode(column, row);
				if(node.Data.HasView)
				{
					viewPoints.Add(node.Data.ViewID);
				}
			}
        }

        // At least one view is required, and view IDs must not repeat.
        if(viewPoints.Count <= 0)
        {
            message += "- There are NO view!! \n";
            return true;
        }

        List<int> duplicates = new List<int>();
        if(HasInvalidID(viewPoints, ref duplicates))
        {
            message += CreateDuplicatedMessage( "View", duplicates);
            return true;
        }

		return false;
	}

}
