/*
 * Finds shortest four-way paths on a grid with an A*-style search. The constructor builds a
 * SearchNode for each cell that the subclass's IsValidCell accepts. It links each node to up to
 * four neighbours that IsWalkableCell allows, so the map's shape is fixed once construction ends.
 * FindPath resets the per-search state, keeps expanding the open node with the lowest
 * travel-plus-estimate cost, and follows Parent links back from the goal to build the result.
 * FixedMapPathFinder supplies the rules for a Grid, where a step needs facing connectors on both
 * rooms. Search state lives in the nodes and the two shared lists, so calls on one instance must
 * not overlap.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-cell search record. DistanceTraveled is the step count from the start, and DistanceToGoal
/// holds that count plus the Manhattan estimate, which is the value the open list is ranked by.
/// Parent points back along the best route found so far.
/// </summary>
public class SearchNode {
    public Point Position;
    /// <summary>
    /// Indexed by direction: 0 is (0,-1), 1 is (0,1), 2 is (-1,0) and 3 is (1,0). A slot stays null
    /// where no step is allowed.
    /// </summary>
    public SearchNode[] Neighbors;
    public SearchNode Parent;
    public bool InOpenList;
    public bool InClosedList;
    public float DistanceToGoal;  
    public float DistanceTraveled;
    public bool Walkable = true;
}

/// <summary>
/// T is the map type that the subclass's cell checks read through m_map.
/// </summary>
public abstract class BasePathFinder <T> {
    #region Instance variables

    /// <summary>
    /// Indexed [x, y]. Cells rejected by IsValidCell stay null, so every read of this array must
    /// allow for null.
    /// </summary>
    protected SearchNode[,] m_searchNodes;

    protected int m_levelWidth;
    protected int m_levelHeight;

    protected int m_cellWidth;
    protected int m_cellHeight;

    protected T m_map;

    #endregion

    #region Open abstract functions

    /// <summary>
    /// Decides whether a cell gets a search node at all; it is called once for every cell during
    /// construction.
    /// </summary>
    protected abstract bool IsValidCell(int x, int y);

    /// <summary>
    /// Called only for in-range pairs where both cells have nodes. Direction is neighborIndex minus
    /// originalIndex.
    /// </summary>
    protected abstract bool IsWalkableCell(Point originalIndex, Point neighborIndex, Point direction);

    #endregion

    /// <summary>
    /// Only FindFinalPath adds to m_closedList. During the search, closed nodes are marked with
    /// InClosedList instead of being added here.
    /// </summary>
    protected List<SearchNode> m_openList = new List<SearchNode>();
    protected List<SearchNode> m_closedList = new List<SearchNode>();

    public BasePathFinder(T map, Point size) {

        // m_map must be set before InitializeSearchNodes runs. The overrides it calls read m_map
        // while the base constructor is still running, before any subclass constructor body.
        m_map = map;

        m_levelWidth = size.X;
        m_levelHeight = size.Y;

        m_cellWidth = 1;
        m_cellHeight = 1;

        InitializeSearchNodes( map );
    }

    #region Search

    // Use Heuristic Estimates to reduce compare values.
    // By reducing, calculations are minimized and results can be found quickly. 
    private float Heuristic (Point point1 , Point point2 ) {
        // Manhattan distance; for example, (1,2) to (4,0) gives 3 + 2 = 5. With unit steps and no
        // diagonal moves, it never overstates the true number of steps.
        return Mathf.Abs(point1.X - point2.X) + Mathf.Abs(point1.Y - point2.Y);
    }

    private void InitializeSearchNodes(T map) {
        // Create all the valid search nodes.
        m_searchNodes = new SearchNode[m_levelWidth, m_levelHeight];
        for (int x = 0; x < m_levelWidth; x++) {
            for (int y = 0; y < m_levelHeight; y++) {

                Point position = new Point(x, y);
                SearchNode newNode = new SearchNode();
                newNode.Position = position;
                // Walkable ends up true for every stored node, because rejected cells are not
                // stored.
                newNode.Walkable = IsValidCell(x, y);

                if (newNode.Walkable) {
                    newNode.Neighbors = new SearchNode[4];
                    m_searchNodes[x, y] = newNode;
                }
            }
        }

        // Set up links between the search nodes.
        for (int x = 0; x < m_levelWidth; x++) {
            for (int y = 0; y < m_levelHeight; y++) {
                SearchNode node = m_searchNodes[x, y];

                if (node == null || !node.Walkable) {
                    continue;
                }

                Point[] directions = {
                 new Point( 0, -1 ), 
				 new Point( 0,  1 ), 
				 new Point(-1,  0 ), 
				 new Point( 1,  0 )
			};

                Point nodeCoordinate = new Point(x, y);

                Point[] neighborCoordinates = {
                nodeCoordinate + directions[0],
                nodeCoordinate + directions[1],
                nodeCoordinate + directions[2],
                nodeCoordinate + directions[3],
            };

                for (int neighborIndex = 0; neighborIndex < neighborCoordinates.Length; neighborIndex++) {

                    Point neighborCoord = neighborCoordinates[neighborIndex];

                    // Steps from border cells that would leave the grid are skipped.
                    if (neighborCoord.X < 0 ||
                        neighborCoord.X > m_levelWidth - 1 ||
                        neighborCoord.Y < 0 ||
                        neighborCoord.Y > m_levelHeight - 1) {
                        continue;
                    }

                    SearchNode neighbor = m_searchNodes[neighborCoord.X, neighborCoord.Y];

                    // The null check runs first, so IsWalkableCell only sees neighbours that have
                    // nodes. Links are one-way here; the reverse link is decided when the
                    // neighbour's own loop runs.
                    if (neighbor == null || !neighbor.Walkable || !IsWalkableCell(nodeCoordinate, neighborCoord, directions[neighborIndex])) {
                        continue;
                    }

                    node.Neighbors[neighborIndex] = neighbor;
                }
            }
        }
    }

    // Initialize the nodes for pathfinding
    private void ResetSearchNodes() {
        // Parent is not cleared here, but every node reached in the next search gets a new Parent
        // before it is read.
        m_openList.Clear();
        m_closedList.Clear();

        for (int x = 0; x < m_levelWidth; x++) {
            for (int y = 0; y < m_levelHeight; y++) {
                SearchNode node = m_searchNodes[x, y];

                if (node == null) {
                    continue;
                }

                node.InOpenList = false;
                node.InClosedList = false;
                // MaxValue marks a node as not yet reached.
                node.DistanceTraveled = float.MaxValue;
                node.DistanceToGoal = float.MaxValue;
            }
        }
    }

    /// <summary>
    /// m_closedList is empty here, since ResetSearchNodes cleared it and the search never adds to
    /// it, so it serves as scratch space. The goal and its ancestors, up to but not including the
    /// start, are added and then read backwards. For start (0,0) and goal (0,2) via (0,1), the list
    /// is [(0,2),(0,1)] and the result is [(0,1),(0,2)], so the start is left out and the goal
    /// comes last.
    /// </summary>
    private List<Point> FindFinalPath(SearchNode startNode, SearchNode endNode) {
        m_closedList.Add(endNode);

        SearchNode parent = endNode.Parent;
        while (parent != startNode) {
            m_closedList.Add(parent);
            parent = parent.Parent;
        }

        List<Point> path = new List<Point>();

        for (int i = m_closedList.Count - 1; i >= 0; i--) {
            path.Add(m_closedList[i].Position);
        }

        return path;
    }

    /// <summary>
    /// Scans the open list for the smallest DistanceToGoal. Because the comparison is strict, the
    /// earliest of tied entries wins. FindPath only calls this while the list has entries.
    /// </summary>
    private SearchNode FindBestNode() {

        SearchNode currentBestNode = m_openList[0];
        float currentBestNodeCost = float.MaxValue;

        for (int i = 0; i < m_openList.Count; i++) {
            if (m_openList[i].DistanceToGoal < currentBestNodeCost) {
                currentBestNode = m_openList[i];
                currentBestNodeCost = currentBestNode.DistanceToGoal;
            }
        }

        return currentBestNode;
    }

	/**
     * @brief Main function to find the shortest path from the starting point to the destination.
     * 
     * The algorithm considers the distance from each point and Huristic estimate for efficiency.
     */
    public List<Point> FindPath(Point startPoint, Point endPoint) {
        // Equal points return an empty list, the same result as when no route exists.
        if (startPoint == endPoint) {
            return new List<Point>();
        }

        ResetSearchNodes();

        // The start must have a node, because it is used at once. An end without a node is never
        // reached, so the search runs out and returns an empty list.
        SearchNode startNode = m_searchNodes[startPoint.X, startPoint.Y];
        SearchNode endNode = m_searchNodes[endPoint.X, endPoint.Y];
        startNode.InOpenList = true;
        startNode.DistanceToGoal = Heuristic(startPoint, endPoint);;
        startNode.DistanceTraveled = 0;
        m_openList.Add(startNode);

        while (m_openList.Count > 0) {
            SearchNode node = FindBestNode();

            if (node == null) {
                break;
            }

            // The goal is tested when it is taken from the open list, not when it is first seen,
            // so its cost is settled by then.
            if (node == endNode) {
                return FindFinalPath(startNode, endNode);
            }

            for (int i = 0; i < node.Neighbors.Length; i++) {
                SearchNode neighbor = node.Neighbors[i];

                if (neighbor == null || !neighbor.Walkable) {
                    continue;
                }

                // Every step costs 1.
                float distanceTraveled = node.DistanceTraveled + 1;

                float heuristic = Heuristic(neighbor.Position, endPoint);

                // On first reach, the node gets its cost, estimate and parent and is opened.
                if (!neighbor.InOpenList && !neighbor.InClosedList) {
                    neighbor.DistanceTraveled = distanceTraveled;
                    neighbor.DistanceToGoal = distanceTraveled + heuristic;
                    neighbor.Parent = node;
                    neighbor.InOpenList = true;
                    m_openList.Add(neighbor);
                } else
                    if (neighbor.InOpenList || neighbor.InClosedList) {
                        if (neighbor.DistanceTraveled > distanceTraveled) {
                            neighbor.DistanceTraveled = distanceTraveled;
                            neighbor.DistanceToGoal = distanceTraveled + heuristic;
                            neighbor.Parent = node;
                        }
                    }
            }

            // A node leaves the open list only after all of its neighbours are handled.
            m_openList.Remove(node);
            node.InClosedList = true;
        }

        // The open list ran out without reaching the goal.
        return new List<Point>();
    }

    #endregion
}

public class FixedMapPathFinder : BasePathFinder<Grid> {

    public FixedMapPathFinder (Grid grid) : base(grid, grid.Size) {}

    /// <summary>
    /// Empty cells get no search node, so only rooms take part in pathfinding.
    /// </summary>
    protected override bool IsValidCell(int x, int y) {
        return !m_map.GetCell(x, y).IsEmpty;
    }

    /// <summary>
    /// Both rooms need connectors that face each other. The grid direction (X, Y) becomes the world
    /// vector (X, 0, Y) for this room and its negation for the neighbour. For example, a step (1,0)
    /// needs a connector toward +x here and one toward -x in the neighbour.
    /// </summary>
    protected override bool IsWalkableCell(Point originalIndex, Point neighborIndex, Point direction ) {

        Cell originalCell = m_map.GetCell (originalIndex.X, originalIndex.Y);
            
        // original cell doesn't exist
        if (originalCell == null || originalCell.IsEmpty) {
            return false;
        }

        // no connector in that direction
        Transform connector = originalCell.Room.GetConnectorInDirection( new Vector3( direction.X, 0f, direction.Y) );
        if (connector == null ) {
            return false;
        }

        // check neighbor
        Cell neighborCell = m_map.GetCell(neighborIndex.X, neighborIndex.Y);

        // no connector in back direction
        Transform neighborConnector = neighborCell.Room.GetConnectorInDirection(new Vector3(-direction.X, 0f, -direction.Y) );
        if (neighborConnector == null) {
            return false;
        }

        return true;
    }
}
