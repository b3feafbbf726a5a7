/*
 * Builds a grid of UINode prefabs as children of this RectTransform and keeps it in step with the
 * chosen width and height. Each node sits at its column times m_space.x and its row times
 * m_space.y. The nodes are stored row-first, so m_grid[y, x] holds the node whose Index is (x, y).
 * Sizes come from serialized values at Start, and later from the input fields or Resize. Each
 * resize destroys the nodes outside the new bounds, keeps the overlapping ones and creates the
 * missing ones, while line drawers are parented under m_lineRoot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINodeManager : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_lineRoot = null;
    [SerializeField]
    private UIPropertyMenu m_propertyRoot = null;
    [SerializeField]
    private Vector3 m_space = Vector3.zero;
    [SerializeField]
    private InputField m_widthInputField = null;
    [SerializeField]
    private InputField m_heightInputField = null;
    [SerializeField]
    private UINode m_nodePrefab = null;
    [SerializeField]
    private UILineDrawer m_linePrefab = null;

    [SerializeField]
    private int m_width = 0;
    [SerializeField]
    private int m_height = 0;

    /// <summary>
    /// Indexed [row, column]. Its dimensions match m_height and m_width except inside
    /// RegenerateGrid, where the fields already hold the new size before the array is rebuilt.
    /// </summary>
    private UINode[,] m_grid;

    private RectTransform m_transform;

    public int SpaceWidth
    {
        // Only the x spacing is exposed, truncated to an int.
        get { return (int)m_space.x; }
    }
    public int RowCount
    {
        get { return m_height; }
    }
    public int ColumnCount
    {
        get { return m_width; }
    }

    private void Start()
    {
        m_transform = GetComponent<RectTransform>();
        // m_transform must be set first because CreateNode parents every node to it.
        InitializeGrid();
    }

    private void InitializeGrid()
    {
        m_grid = new UINode[m_height, m_width];
        for (int i = 0; i < m_height; ++i)
        {
            for (int j = 0; j < m_width; ++j)
            {
                // CreateNode takes (x, y), so the column index is passed first.
                m_grid[i, j] = CreateNode(j, i);
            }
        }
    }

    public UINode GetNode(int x, int y)
    {
        // Out-of-range coordinates give null rather than throwing.
        if (IsInvalidIndex(x, y))
            return null;

        return m_grid[y, x];
    }

    public bool IsInvalidIndex(Point index)
    {
        return IsInvalidIndex(index.X, index.Y);
    }

    private bool IsInvalidIndex(int x, int y)
    {
        return x < 0 || x >= m_width ||
                y < 0 || y >= m_height;
    }

    private UINode CreateNode(int x, int y)
    {
        var node = Instantiate(m_nodePrefab, Vector3.zero, Quaternion.identity);
        node.transform.SetParent(m_transform);
        node.transform.ResetLocal();
        // Example: with m_space (100, 50, 0), the node at x 2, y 3 sits at local (200, 150, 0).
        node.transform.localPosition = new Vector3(x * m_space.x, y * m_space.y, 0);
        node.Index = new Point(x, y);
        return node;
    }

    public UILineDrawer CreateLine(UINode startNode, Vector2 pos)
    {
        var line = Instantiate(m_linePrefab, Vector3.zero, Quaternion.identity);
        line.transform.SetParent(m_lineRoot);
        line.transform.ResetLocal();
        line.Setup(this, startNode, pos);
        return line;
    }

    public bool IsInvalidSize(int size)
    {
        return size <= 0;
    }

    public void ResizeWidth()
    {
        // An empty field leaves the grid unchanged; other text goes to int.Parse, which throws on
        // anything that is not an integer.
        if (m_widthInputField.text == string.Empty)
            return;

        var newWidth = int.Parse(m_widthInputField.text);
        // Zero, negative or unchanged widths skip the rebuild.
        if (IsInvalidSize(newWidth) || newWidth == m_width)
            return;

        m_width = newWidth;

        RegenerateGrid();
    }
    
    public void ResizeHeight()
    {
        if (m_heightInputField.text == string.Empty)
            return;

        var newHeight = int.Parse(m_heightInputField.text);
        if (IsInvalidSize(newHeight) || newHeight == m_height)
            return;

        m_height = newHeight;

        RegenerateGrid();
    }

    public void Resize(int width, int height)
    {
        // Both sizes must be positive. Unlike the field handlers, an unchanged size still
        // rebuilds, which then simply keeps every existing node.
        if (IsInvalidSize(width) || IsInvalidSize(height))
            return;

        m_width = width;
        m_height = height;

        RegenerateGrid();
    }

    private void RegenerateGrid()
    {
        // Must run after m_width and m_height hold the new size and before the copy, since it
        // compares the old array against those fields. The slots it clears all lie outside the new
        // bounds, so no nulls are copied.
        DestroyUnusedNodes();

        var tempGrid = new UINode[m_height, m_width];
        var currColumnCount = m_grid.GetLength(1);
        var currRowCount = m_grid.GetLength(0);

        for (int i = 0; i < m_height; ++i)
        {
            for (int j = 0; j < m_width; ++j)
            {
                // Cells beyond the old bounds get fresh nodes; the rest reuse the old node at the
                // same index.
                if (i >= currRowCount || j >= currColumnCount)
                {
                    tempGrid[i, j] = CreateNode(j, i);
                }
                else
                {
                    tempGrid[i, j] = m_grid[i, j];
                }
            }
        }
        m_grid = null;
        m_grid = tempGrid;
    }

    private void DestroyUnusedNodes()
    {
        var currColumnCount = m_grid.GetLength(1);
        var currRowCount = m_grid.GetLength(0);

        for (int rowIndex = 0; rowIndex < currRowCount; ++rowIndex)
        {
            // If height decrease, destroy addtional rows whole,
            // if width decrease, destroy addtional columns of the kept rows
            int colIndex = rowIndex >= m_height ? 0 : m_width;

            for (; colIndex < currColumnCount; ++colIndex)
            {
                // Only initialized nodes have their lines removed before the node's GameObject is
                // destroyed.
                if (m_grid[rowIndex, colIndex].IsInitialized)
                    m_grid[rowIndex, colIndex].DestroyAllLines();

                Destroy(m_grid[rowIndex, colIndex].gameObject);
                m_grid[rowIndex, colIndex] = null;
            }
        }
    }

    /// <summary>
    /// Scans rows, then columns, and reports the first node other than ignore whose IsCollide
    /// accepts pos; target stays null when none does.
    /// </summary>
    public bool IsCollideWithNode(Vector2 pos, UINode ignore, out UINode target)
    {
        target = null;

        for (int i = 0; i < m_height; ++i)
        {
            for (int j = 0; j < m_width; ++j)
            {
                // Ignore this node
                if (m_grid[i, j] == ignore)
                    continue;

                if (m_grid[i, j].IsCollide(pos))
                {
                    target = m_grid[i, j];
                    return true;
                }
            }
        }

        return false;
    }

    public void DestroyAllUnattachedLines()
    {
        // Unity's Destroy is deferred to the end of the frame, so childCount and the child indices
        // stay stable through this loop.
        var count = m_lineRoot.childCount;
        for (int i = 0; i < count; ++i)
        {
            var line = m_lineRoot.GetChild(i).GetComponent<UILineDrawer>();

            // If it is not connected to both (start, end) nodes
            if (!line.IsPlaced)
            {
                Destroy(line.gameObject);
            }
        }
    }

    public void ClearData()
    {
        for (int i = 0; i < m_height; ++i)
        {
            for (int j = 0; j < m_width; ++j)
            {
                // Uninitialized nodes are left as they are.
                if (m_grid[i, j].IsInitialized)
                    m_grid[i, j].Reset();
            }
        }
    }

    public void DestroyAllLines()
    {
        for (int i = 0; i < m_height; ++i)
        {
            for (int j = 0; j < m_width; ++j)
            {
                if (m_grid[i, j].IsInitialized)
                    m_grid[i, j].DestroyAllLines();
            }
        }
    }

    public string[,] ConvertToData()
    {
        // Same [row, column] layout as the grid, with one string per node.
        var data = new string[m_height, m_width];
        for (int i = 0; i < m_height; ++i)
        {
            for (int j = 0; j < m_width; ++j)
            {
                data[i, j] = m_grid[i, j].ConvertToData();
            }
        }
        return data;
    }

    public void ShowProperty(UINode node)
    {
        // The menu is activated before it receives the node.
        m_propertyRoot.gameObject.SetActive(true);
        m_propertyRoot.SetNode(node);
    }
}
