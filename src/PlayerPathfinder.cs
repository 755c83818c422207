/*
 * Builds a grid of nodes over the combined bounds of the active rooms and doorway paths. A node is
 * accessible when it lies in a room or doorway and no obstacle collider overlaps it, and each node
 * is linked to its accessible 4-way (or 8-way) neighbors. GeneratePath runs A* between two node
 * indices and can then remove intermediate corners using physics casts. EasyGenPath wraps it by
 * snapping world positions to accessible nodes and returning world positions. GenerateNodes must
 * fill the graph, its size and its origin before any lookup or path call gives results; a static
 * instance gives global access.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Priority_Queue;

public class PlayerPathfinder : MonoBehaviour {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy only when it still points at this component;
    /// GetInstance falls back to a scene search while it is null.
    /// </summary>
    private static PlayerPathfinder instance = null;

    //Default Graph Settings
    public float nodeSize = 0.5f;
    /// <summary>
    /// Radius of the overlap circle used to test each node for obstacles in GenerateNodes; zero or
    /// less switches to a single point test.
    /// </summary>
    public float colliderAvoindanceRadius = 0.05f;
    /// <summary>
    /// Layers treated as obstacles both when marking nodes inaccessible and when casting during
    /// corner filtering; the default value 1 selects only layer 0.
    /// </summary>
    public LayerMask pathfindingObstacles = 1;
    public bool filterPathCorners = true;
    /// <summary>
    /// Radius of the circle cast used by the v1 and v2 filters; v2 uses a line cast instead when
    /// this is zero or less.
    /// </summary>
    public float filteringRadius = 0.1f; //radius from midde of node to its radius
    public FilteringMode routeFiltering = FilteringMode.v2;
    /// <summary>
    /// Awake forces this to false, so only 4-way links are baked unless it is set again after
    /// Awake.
    /// </summary>
    public bool connect8way = true;
    public bool graphGenerationMsg = false;
    public bool pathGenerationMsg = false;
    
    //Node Graph Settings
    private List<Node> nodeGraph = new List<Node>();
    /// <summary>
    /// Grid size in nodes, set by GenerateNodes; nodes are stored row by row, so index = y * width
    /// + x.
    /// </summary>
    private int nodeGraphWidth = 0;
    private int nodeGraphHeight = 0;
    /// <summary>
    /// World position of node (0,0), which is the minimum corner of the combined bounds.
    /// </summary>
    private Vector2 gridStartPos;
    /// <summary>
    /// Static, so the regeneration throttle in GenerateNodes is shared by every instance.
    /// </summary>
    private static float lastGenTime = 0;

    void Awake()
    {
        instance = this;

        //better performance and still looks normal on sprite render
        connect8way = false;
    }

    public static PlayerPathfinder GetInstance()
    {
        if (instance == null)
        {
            instance = GameObject.FindObjectOfType<PlayerPathfinder>();
        }
        return instance;
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Returns the live list itself, so callers see regeneration in place, and any change they make
    /// affects pathfinding.
    /// </summary>
    public List<Node> CurrentNodeGraph
    {
        get
        {
            return nodeGraph;
        }
    }

    #region Node accessor methods
    /// <summary>
    /// GeneratePath calls this with the index of the node being expanded; the result replaces the
    /// default step cost of 1 for every edge leaving that node.
    /// </summary>
    public delegate int CustomCost(int nodeIndex);

    /// <summary>
    /// Returns null for coordinates outside the grid: GetNodeIndex rejects x, and a y outside the
    /// rows gives an index outside the list.
    /// </summary>
    private Node GetNode(int x, int y)
    {
        int index = GetNodeIndex(x, y);
        if (index < 0) return null;
        if (index >= nodeGraph.Count) return null;
        return nodeGraph[index];
    }

    /// <summary>
    /// Example: with width 10, (3,2) gives 23. Only x is range-checked, so a y outside the rows
    /// yields an index below 0 or past the end, which callers must check.
    /// </summary>
    private int GetNodeIndex(int x, int y)
    {
        if (x < 0 || x >= nodeGraphWidth) return -1; // no wrapping onto the next or previous row
        return y * nodeGraphWidth + x;
    }

    /// <summary>
    /// Inverse of GetNodeIndex by repeated subtraction: with width 10, index 23 loses 10 twice,
    /// giving x 3 and y 2.
    /// </summary>
    public int[] GetNodeXYfromIndex(int index)
    {
        int y = 0;
        while (index >= nodeGraphWidth)
        {
            y++;
            index -= nodeGraphWidth;
        }
        return new int[] { index, y };
    }

    //Find the closest node to the given point
    public Node TryGetClosestNode(Vector2 pos)
    {
        pos -= gridStartPos;

        // Rounds to the nearest grid point. With origin (-2,-1) and nodeSize 0.5, position
        // (0.3,0.2) becomes (2.3,1.2), then (4.6,2.4), then node (5,2). Off-grid positions return
        // null rather than snapping to an edge.
        int iy = (int)Mathf.Round(pos.y / nodeSize);
        int ix = (int)Mathf.Round(pos.x / nodeSize);

        if (ix < 0 || iy < 0) return null;
        if (ix >= nodeGraphWidth || iy >= nodeGraphHeight) return null;

        return GetNode(ix, iy);
    }

    //Find the closest node to the given point
    public int GetClosestNode(Vector2 pos)
    {
        pos -= gridStartPos;

        int iy = (int)Mathf.Round(pos.y / nodeSize);
        int ix = (int)Mathf.Round(pos.x / nodeSize);

        // Unlike TryGetClosestNode, this clamps, so an x outside the grid snaps to the first or
        // last column.
        ix = Mathf.Clamp(ix, 0, nodeGraphWidth - 1);
        iy = Mathf.Clamp(iy, 0, nodeGraphHeight);

        return GetNodeIndex(ix, iy);
    }

    //Find the closest node to the given point
    public int GetClosestTraversibleNode(Vector2 pos)
    {
        int c_ind = GetClosestNode(pos);
        // Out-of-range indices are passed through for the caller to reject, as GeneratePath does.
        if (c_ind < 0 || c_ind >= nodeGraph.Count) return c_ind;
        // Baked neighbor lists hold only accessible nodes. So an inaccessible node yields its
        // first neighbor in baking order (y-1, x-1, x+1, y+1), or its own index when it has no
        // neighbors.
        if (!nodeGraph[c_ind].accessible)
        {
            for (int i = 0; i < nodeGraph[c_ind].neighbors.Length; i++)
            {
                if (nodeGraph[nodeGraph[c_ind].neighbors[i]].accessible)
                {
                    return nodeGraph[c_ind].neighbors[i];
                }
            }
        }
        return c_ind;
    }

    /// <summary>
    /// Searches breadth-first outward from the nearest grid node; when that index lies outside the
    /// list, it falls back to the exhaustive scan.
    /// </summary>
    public int GetclosestTraversibleNodeFill(Vector2 pos)
    {
        int c_ind = GetClosestNode(pos);
        if (c_ind < 0 || c_ind >= nodeGraph.Count) return GetClosestTraversibleNodeSlow(pos);
        if (!nodeGraph[c_ind].accessible)
        {
            //fill
            List<int> queue = new List<int>();
            // Since baked neighbors are all accessible, the first dequeued node is returned
            // whenever the start has any neighbor. With none, the queue is empty and the
            // inaccessible start index is returned.
            queue.AddRange(nodeGraph[c_ind].neighbors);
            
            List<int> checkedNodes = new List<int>();

            while (queue.Count > 0)
            {
                int current = queue[0];
                queue.RemoveAt(0);
                checkedNodes.Add(current);

                if (nodeGraph[current].accessible) return current;

                for (int i = 0; i < nodeGraph[current].neighbors.Length; i++)
                {
                    if(!checkedNodes.Contains(nodeGraph[current].neighbors[i]))
                        queue.Add(nodeGraph[current].neighbors[i]);
                }
            }
        }
        return c_ind;
    }

    //slower, but can't be wrong
    public int GetClosestTraversibleNodeSlow(Vector2 pos)
    {
        // Checks every accessible node by world distance; returns -1 when the graph is empty or no
        // node is accessible.
        int retVal = -1;
        float closestDist = Mathf.Infinity;
        for (int i = 0; i < nodeGraph.Count;i++)
        {
            if (!nodeGraph[i].accessible) continue;
            float dist;
            if ((dist = (pos - nodeGraph[i].realPosition).magnitude) < closestDist)
            {
                retVal = i;
                closestDist = dist;
            }
        }
        return retVal;
    }
    #endregion

    public class Node
    {
        /// <summary>
        /// Grid coordinates as {x, y}.
        /// </summary>
        public int[] xy;
        /// <summary>
        /// gridStartPos plus the coordinates times nodeSize.
        /// </summary>
        public Vector2 realPosition;
        public bool accessible = true;
        /// <summary>
        /// Indices of adjacent accessible nodes only, baked after every node exists.
        /// </summary>
        public int[] neighbors;
    }

    public enum FilteringMode
    { v1, v2, android};

    //A*
    private int Heuristic(int startNode, int goalNode)
    {
        // Manhattan distance in grid steps: (1,1) to (4,3) gives 3 + 2 = 5, which matches the
        // default cost of 1 per 4-way step.
        int[] xyStart = GetNodeXYfromIndex(startNode);
        int[] xyGoal = GetNodeXYfromIndex(goalNode);
        return (Mathf.Abs(xyStart[0] - xyGoal[0]) + Mathf.Abs(xyStart[1] - xyGoal[1]));
    }

    /// <summary>
    /// Returns node indices from start to end inclusive. It returns an empty array when either
    /// index is out of range, either node is inaccessible, or no route connects them.
    /// </summary>
    public int[] GeneratePath(int startNode, int endNode, CustomCost cCost = null)
    {
        if (startNode < 0 || startNode >= nodeGraph.Count) return new int[0];
        if (endNode < 0 || endNode >= nodeGraph.Count) return new int[0];

        if (!nodeGraph[startNode].accessible || !nodeGraph[endNode].accessible) return new int[0];

        var frontier = new SimplePriorityQueue<int>();
        frontier.Enqueue(startNode, 0);

        var came_from = new Dictionary<int, int>();
        var cost_so_far = new Dictionary<int, int>();

        cost_so_far.Add(startNode, 0);

        while (frontier.Count > 0)
        {
            var current = frontier.Dequeue();
            // Stops once the goal is dequeued; came_from then links back from the goal to the
            // start.
            if (current == endNode) break;
            for (int i = 0; i < nodeGraph[current].neighbors.Length; i++)
            {
                // Edge cost is 1, or the custom cost of the node being left, added to that node's
                // cost so far.
                int nValue = 1;
                if (cCost != null)
                {
                    nValue = cCost(current);
                }

                if(cost_so_far.ContainsKey(current))
                    nValue += cost_so_far[current];

                // A neighbor is recorded only when it is new or reached more cheaply; its cost is
                // then updated, it is queued with cost plus heuristic, and it points back at
                // current.
                if (!cost_so_far.ContainsKey(nodeGraph[current].neighbors[i]) || nValue < cost_so_far[nodeGraph[current].neighbors[i]])
                {
                    if (cost_so_far.ContainsKey(nodeGraph[current].neighbors[i]))
                    {
                        cost_so_far[nodeGraph[current].neighbors[i]] = nValue;
                    }
                    else
                    {
                        cost_so_far.Add(nodeGraph[current].neighbors[i], nValue);
                    }

                    int priority = nValue + Heuristic(nodeGraph[current].neighbors[i], endNode);
                    frontier.Enqueue(nodeGraph[current].neighbors[i], priority);

                    if (came_from.ContainsKey(nodeGraph[current].neighbors[i]))
                    {
                        came_from[nodeGraph[current].neighbors[i]] = current;
                    }
                    else
                    {
                        came_from.Add(nodeGraph[current].neighbors[i], current);
                    }
                }
            }
        }

        List<int> path = new List<int>();
        path.Add(endNode);
        int nodeTraverser = endNode;
        // Walks came_from backwards from the goal; a missing link means the goal was never
        // reached. When start equals end, the path is that single node.
        while(nodeTraverser != startNode)
        {
            if (!came_from.ContainsKey(nodeTraverser))
            {
                return new int[0];
            }
            nodeTraverser = came_from[nodeTraverser];
            path.Add(nodeTraverser);
        }
        path.Reverse();

        // Counts removed nodes for the log message only.
        int filteredCorners = 0;

        //FILTERING
        if (filterPathCorners)
        {
            switch (routeFiltering)
            {
                // For each node i, index ends at the last later node j that differs by at least
                // 0.01 on both axes and whose sweep toward i hits nothing. The sweep is a
                // 0.25-radius circle cast starting 0.2 from j.
                case FilteringMode.android:
                    for (int i = 0; i < path.Count; i++)
                    {
                        int index = 0;
                        for (int j = i + 1; j < path.Count; j++)
                        {
                            var comparePos = nodeGraph[path[i]].realPosition - nodeGraph[path[j]].realPosition;
                            var comDistX = Mathf.Abs(comparePos.x);
                            var comDistY = Mathf.Abs(comparePos.y);

                            if (comDistX < 0.01) continue; //must be greater by minimum

                            if (comDistY < 0.01) continue; //same as above

                            // Distance left after the 0.2 offset and 0.25 radius; nodes 1.0 apart
                            // leave a gap of 0.55.
                            var gap = Mathf.Max(0, comparePos.magnitude - 0.2f - 0.25f);
                            comparePos.Normalize();

                            if (Physics2D.CircleCast(nodeGraph[path[j]].realPosition + comparePos * 0.2f, 0.25f, comparePos, gap, pathfindingObstacles).collider == null)
                                index = j;
                        }
                        // Removes positions i+1 through index, capped at Count-2 so the final node
                        // stays; index 0 removes nothing. Example: i 0 and index 3 in a 6-node
                        // path removes positions 3, 2 and 1.
                        for (int j = Mathf.Min(index, path.Count - 2); j > i; j--)
                        {
                            path.RemoveAt(j);
                            filteredCorners++;
                        }
                    }
                    break;

                case FilteringMode.v1:
                    for (int i = 0; i < path.Count; i++)
                    {
                        // Walks back from the second-to-last node, removing each node whose next node
                        // has a clear cast back to i, and stops at the first blocked one.
                        for (int j = path.Count - 2; j > i; j--) //do not cast to the source point, start at one node above it
                        {
                            var comparePos = nodeGraph[path[i]].realPosition - nodeGraph[path[j + 1]].realPosition;
                            // Casts from node j+1 back toward node i over their full distance.
                            if (Physics2D.CircleCast(nodeGraph[path[j + 1]].realPosition, filteringRadius, comparePos.normalized, comparePos.magnitude, pathfindingObstacles).collider)
                            {
                                break;
                            }
                            else
                            {
                                path.RemoveAt(j);
                                filteredCorners++; //debug var
                            }
                        }
                    }
                    break;

                case FilteringMode.v2:
                    if (path.Count > 2) //just saying that we need atleast 3 nodes to even have a chance of culling
                    {
                        // For each end node i, searches from the front for the earliest node j
                        // with a clear cast to it, removes the nodes between them, and
                        // then continues from j.
                        for (int i = path.Count - 1; i > 0; i--) //we want to try to cull from back of the path to opposite end... not crucial but roomba wont like it
                        {
                            // Example: in a 5-node path where the cast from node 0 to node 4 is
                            // clear, nodes 3, 2 and 1 are removed, leaving two nodes.
                            for (int j = 0; j < i; j++)
                            {
                                RaycastHit2D hit;
                                if (filteringRadius > 0)
                                {
                                    //player is scaled up quite a bit so we want a buffer zone
                                    var pdist = nodeGraph[path[i]].realPosition - nodeGraph[path[j]].realPosition;
                                    // Sweeps from node j toward node i over their full distance.
                                    hit = Physics2D.CircleCast(nodeGraph[path[j]].realPosition, filteringRadius, pdist.normalized, pdist.magnitude, pathfindingObstacles);
                                }
                                else
                                {
                                    hit = Physics2D.Linecast(nodeGraph[path[j]].realPosition, nodeGraph[path[i]].realPosition, pathfindingObstacles);
                                }

                                if (hit.collider == null)
                                {
                                    //remove the culled nodes
                                    for (int r = i - 1; r > j; r--)
                                    {
                                        path.RemoveAt(r);
                                        filteredCorners++;
                                    }
                                    i = j + 1; //begin with next cast from this position, as the loop steps i down to j
                                }
                            }
                        }
                    }
                    break;

                default:
                    Debug.Log("Filtering node was not valid so filtering was omitted.");
                    break;
            }
        }

        if(pathGenerationMsg)
            Debug.Log("Path generated with length of " + path.Count + ". Culling filtered out " + filteredCorners + " corners.");
        return path.ToArray();
    }

    /// <summary>
    /// True when any room's CheckInside accepts the position.
    /// </summary>
    private bool CheckIsInRooms(Vector3 pos, ref ActivationTrigger[] rooms)
    {
        for (int i = 0; i < rooms.Length; i++)
        {
            if (rooms[i].CheckInside(pos))
                return true;
        }
        return false;
    }

    /// <summary>
    /// True when any doorway path's CheckInside accepts the position.
    /// </summary>
    private bool CheckIsInDoorwayPaths(Vector3 pos, ref DoorwayPath[] paths)
    {
        for (int i = 0; i < paths.Length; i++)
        {
            if (paths[i].CheckInside(pos))
                return true;
        }
        return false;
    }

    public void GenerateNodes()
    {
        // A call made more than 0.5 s after the previous one also schedules a repeat 0.2 s later.
        // That repeat finds lastGenTime recent and schedules nothing, so an isolated call rebuilds
        // the graph twice.
        if (lastGenTime < Time.time - 0.5f)
        {
            Debug.Log("Invoke");
            this.Invoke("GenerateNodes", 0.2f);
        }
        lastGenTime = Time.time;

        // FindObjectsOfType returns only active objects, so the grid covers the rooms and doorways
        // active at this moment.
        ActivationTrigger[] rooms = GameObject.FindObjectsOfType<ActivationTrigger>();
        DoorwayPath[] paths = GameObject.FindObjectsOfType<DoorwayPath>();

        // With no room, the previous graph is left untouched.
        if(rooms.Length == 0)
        {
            Debug.Log("Couldn't calculate node graph since no room is active.");
            return;
        }

        Vector2 min;
        Vector2 max;
        var firstBounding = rooms[0].GetBoundings();
        min = (Vector2)firstBounding.min;
        max = (Vector2)firstBounding.max;

        for (int i = 1; i < rooms.Length; i++)
        {
            var roomBounding = rooms[i].GetBoundings();
            if (roomBounding.min.x < min.x) min.x = roomBounding.min.x;
            if (roomBounding.min.y < min.y) min.y = roomBounding.min.y;
            if (roomBounding.max.x > max.x) max.x = roomBounding.max.x;
            if (roomBounding.max.y > max.y) max.y = roomBounding.max.y;
        }

        // Ensures min <= max on each axis before doorway bounds extend them.
        if(min.x > max.x)
        {
            float tmp = min.x;
            min.x = max.x;
            max.x = tmp;
        }

        if (min.y > max.y)
        {
            float tmp = min.y;
            min.y = max.y;
            max.y = tmp;
        }

        foreach(var path in paths)
        {
            var pathBounding = path.GetBoundings();
            min.x = Mathf.Min(min.x, pathBounding.min.x);
            min.y = Mathf.Min(min.y, pathBounding.min.y);
            max.x = Mathf.Max(max.x, pathBounding.max.x);
            max.y = Mathf.Max(max.y, pathBounding.max.y);
        }

        // Example: a span of 4.2 with nodeSize 0.5 gives ceil(8.4) = 9 columns, placed at offsets
        // 0 to 4.0.
        int width = (int)Mathf.Ceil((max.x - min.x) / nodeSize);
        int height = (int)Mathf.Ceil((max.y - min.y) / nodeSize);

        if (graphGenerationMsg)
        {
            Debug.Log("Grid: [" + width + "," + height + "] nodes on " + (max - min));
        }

        // The list is refilled in place, so CurrentNodeGraph references stay valid, but node
        // indices kept from the old graph do not.
        nodeGraph.Clear();
        nodeGraphWidth = width;
        nodeGraphHeight = height;

        gridStartPos = min;

        for (int i = 0; i < (width * height); i++)
        {
            var newNode = new Node();
            newNode.xy = GetNodeXYfromIndex(i);
            var nodePos = min + new Vector2(newNode.xy[0] * nodeSize, newNode.xy[1] * nodeSize);
            newNode.realPosition = new Vector2(nodePos.x, nodePos.y);
            // A node outside every room and doorway stays inaccessible; inside a room, it is
            // accessible only when no obstacle overlaps it.
            bool roomCheck = CheckIsInRooms(nodePos, ref rooms);
            if (roomCheck)
            {
                //check for obstacles in the central range now
                if(colliderAvoindanceRadius <= 0)
                    roomCheck = (Physics2D.OverlapPoint(nodePos, pathfindingObstacles) == null);
                else
                    roomCheck = (Physics2D.OverlapCircle(nodePos, colliderAvoindanceRadius, pathfindingObstacles) == null);
            }
            // A doorway node repeats the obstacle test and overwrites roomCheck, so doorway area
            // outside any room also becomes walkable.
            bool doorwayCheck = CheckIsInDoorwayPaths(nodePos, ref paths);
            if (doorwayCheck)
            {
                //check for obstacles in the central range now
                if (colliderAvoindanceRadius <= 0)
                    roomCheck = (Physics2D.OverlapPoint(nodePos, pathfindingObstacles) == null);
                else
                    roomCheck = (Physics2D.OverlapCircle(nodePos, colliderAvoindanceRadius, pathfindingObstacles) == null);
            }
            newNode.accessible = roomCheck;
            nodeGraph.Add(newNode);
        }

        //bake nieghbors
        for (int y = 0; y < height; y++)
        {
            for(int x = 0; x < width; x++)
            {
                List<int> neighbors = new List<int>();

                // An x off the grid gives -1, and a y off the grid gives an index before 0 or past
                // the end; both raise ArgumentOutOfRangeException below and are dropped.
                neighbors.Add(GetNodeIndex(x, y - 1));
                neighbors.Add(GetNodeIndex(x - 1, y));
                neighbors.Add(GetNodeIndex(x + 1, y));
                neighbors.Add(GetNodeIndex(x, y + 1));

                if (connect8way)
                {
                    neighbors.Add(GetNodeIndex(x - 1, y - 1));
                    neighbors.Add(GetNodeIndex(x + 1, y - 1));
                    neighbors.Add(GetNodeIndex(x - 1, y + 1));
                    neighbors.Add(GetNodeIndex(x + 1, y + 1));
                }

                // Walks backwards so RemoveAt does not shift entries that are not yet checked;
                // inaccessible neighbors are removed too.
                for (int i = neighbors.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        if (!nodeGraph[neighbors[i]].accessible)
                        {
                            neighbors.RemoveAt(i);
                        }
                    }
                    catch(ArgumentOutOfRangeException)
                    {
                        neighbors.RemoveAt(i);
                    }
                }

                GetNode(x,y).neighbors = neighbors.ToArray();
            }
        }
    }

    /// <summary>
    /// Enables drawing the grid in OnDrawGizmos.
    /// </summary>
    public bool _gizmoForGrid = true;
    public bool _gizmoForRouteCullings = true;

    void OnDrawGizmos()
    {
        if (_gizmoForGrid)
        {
            // Accessible nodes draw blue and others dark grey; the node the player's position
            // snaps to draws red.
            int closestNode = 0;
            if(nodeGraph.Count > 0)
                closestNode = GetclosestTraversibleNodeFill(Movement.GetInstance().transform.position);

            for (int i = 0; i < nodeGraph.Count; i++)
            {
                Gizmos.color = nodeGraph[i].accessible ? Color.blue : new Color(0.1f, 0.1f, 0.1f, 1);
                if (closestNode == i)
                {
                    Gizmos.color = Color.red;
                }
                Gizmos.DrawCube(nodeGraph[i].realPosition, Vector3.one * nodeSize * 0.5f);
            }
        }
    }

    /// <summary>
    /// Snaps both ends to accessible nodes, runs GeneratePath and converts the indices to node
    /// positions; the list is empty when no path exists. The Vector3 arguments lose z when passed
    /// as Vector2, and the results have z 0.
    /// </summary>
    public List<Vector3> EasyGenPath(Vector3 start, Vector3 end, CustomCost cCost = null)
    {
        var path = GeneratePath(GetclosestTraversibleNodeFill(start), GetclosestTraversibleNodeFill(end), cCost);

        List<Vector3> retVal = new List<Vector3>();
        for(int i = 0; i < path.Length; i++)
        {
            retVal.Add(nodeGraph[path[i]].realPosition);
        }

        return retVal;
    }
}
