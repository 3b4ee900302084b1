using UnityEngine;

/// <summary>
/// Grid pathfinder that grows a tree of PathNodes from Pos toward Dest and, when it arrives, copies
/// the chain from start to destination into Path.
/// </summary>
public class Pathing {

    /// <summary>
    /// Flat store of every node made in one CreatePath call; only the first NodeCount entries are
    /// filled.
    /// </summary>
    PathNode[] Nodes;

    //used to check for already created nodes in the exact same index.
    PathNode[,] OpenNodes;

    //used to get only nodes that we've created.
    int NodeCount;

    /// <summary>
    /// Hard cap on nodes per search. The search gives up at MaxNodes - 5, which leaves room for the
    /// few NewNode calls one expansion can still make.
    /// </summary>
    private int MaxNodes = 10000;

    public Vector2 Pos;
    public Vector2 Dest;

    public PathNode[] Path;

    public bool FindPath;

    public Pathing() {
	
    }

    /// <summary>
    /// Returns true and fills Path when Dest is reached, otherwise returns false with Path left
    /// null. SetType is passed to CheckPath to decide which tiles count as walkable.
    /// </summary>
    public bool CreatePath(int SetType) {
        // Clear the old result first, so a failed search leaves no stale route behind.
        Path = null;
        //set to true if we find the destination, end the while loop if true
        bool FoundPath = false;
        //if no paths are found, end the while loop
        bool ExhaustPaths = false;

        //new open node for every iteration
        OpenNodes = new PathNode[Arc.MapGen.mapWidth, Arc.MapGen.mapHeight];
        //size of maximum amount of nodes allowed in one pathing call
        Nodes = new PathNode[MaxNodes];
        //reset count for pathing call
        NodeCount = 0;
        //start the initial node
        NewNode(Pos, Dest, null);
        //initialize nodedir
        Vector2 NodeDir = Vector2.zero;
        //used to get a pathnode object by index instead of traversing the array, for instance: Nodes[BestIndex];
        int BestIndex = 0;

        //while we haven't found the end of the path
        while (!FoundPath && !ExhaustPaths) {

            //The float 'NodeBest' is a heavily weighted value that helps the program determine which nodes to pick for the possible path the object to take.
            float NodeBest = -1;

            // Each pass picks the unchecked node with the lowest NodeWeight. Because of the <=
            // test, ties go to the node created last.
            for (int i = 0; i < NodeCount; i++) {
                //If the current node is the destination, save it as the completed path
                if (Nodes[i].Pos == Dest) {
                    // A node already placed on Dest ends the search; BestIndex then points at the
                    // end of the chain to trace back.
                    BestIndex = i;
                    FoundPath = true;
                    break;
                }

                //Skip Nodes that we've already checked
                if (Nodes[i].Checked == false) {
                    // NodeBest starts at -1 to mean "nothing picked yet", so the first unchecked
                    // node is always taken.
                    if(Nodes[i].NodeWeight <= NodeBest || NodeBest < 0) {
                        NodeBest = Nodes[i].NodeWeight;
                        //this is the node we will use for our loop
                        BestIndex = i;
                    }
                }
            }

            //if there aren't anymore opened nodes, we cannot create a path - break the loop and return false
            if(NodeBest < 0 || NodeCount >= MaxNodes - 5) {
                // Stop when no node is left open or the node store is nearly full; both cases
                // return false.
                ExhaustPaths = true;
                break;
            }

            // GetNodeDir may mark the node Checked when it has no direction left to try. The inner
            // loop below then does not run and the next pass picks another node.
            NodeDir = GetNodeDir(SetType, Nodes[BestIndex], Dest);

            bool CheckedNode = false;
            //start forward 1 tile, increase by 1 until node is checked
            int iLoopCheck = 1;
            // Walk outward along NodeDir one tile per step (iLoopCheck = 1, 2, 3, ...) until a
            // node is placed or the walk is blocked.
            while (CheckedNode == false && !Nodes[BestIndex].Checked) {

                // Example: a node at (4,4) with NodeDir (1,-1) gives LoopCheck (5,3), then (6,2),
                // and so on.
                Vector2 LoopCheck = new Vector2(Nodes[BestIndex].Pos.x + NodeDir.x*iLoopCheck, Nodes[BestIndex].Pos.y + NodeDir.y*iLoopCheck);

                //Are we trying to create a node that lies out of the array's bounds?
                if (!Arc.MapGen.ValidPos(LoopCheck)) {
                    CheckedNode = true;
                    break;
                }
                    
                //is LoopCheck the destination
                if (LoopCheck == Dest) {
                    //create node for destination
                    NewNode(LoopCheck, Dest, Nodes[BestIndex]);
                    // The path is traced back from the new destination node.
                    BestIndex = NodeCount - 1;
                    CheckedNode = true;
                    FoundPath = true;
                    break;
                }

                //if we've reached a wall
                if (!Arc.MapGen.CheckPath(SetType, (int)LoopCheck.x, (int)LoopCheck.y)) {
                    CheckedNode = true;
                    break;
                }
                    
                //moving in a cardinal direction: if there's a wall or the destination beside the checked tile, add a node here and stop.
                if (NodeDir.x == 0 || NodeDir.y == 0) {
                    Vector2 After = new Vector2(LoopCheck.x + NodeDir.y, LoopCheck.y + NodeDir.x);
                    if(Arc.MapGen.ValidPos(After)) {
                        if (!Arc.MapGen.CheckPath(SetType, (int)After.x, (int)After.y) || After == Dest) {
                            if (!CheckedNode) {
                                // A node is placed on the walkway tile next to the blocker, not on
                                // the blocker itself, so the search can later turn around it.
                                NewNode(LoopCheck, Dest, Nodes[BestIndex]);
                                CheckedNode = true;
                                break;
                            }
                        }
                    }
                    Vector2 Before = new Vector2(LoopCheck.x - NodeDir.y, LoopCheck.y - NodeDir.x);
                    if(Arc.MapGen.ValidPos(Before)) {
                        if (!Arc.MapGen.CheckPath(SetType, (int)Before.x, (int)Before.y) || Before == Dest) {
                            if (!CheckedNode) {
                                NewNode(LoopCheck, Dest, Nodes[BestIndex]);
                                CheckedNode = true;
                                break;
                            }
                        }
                    }
                }
                else {
                    //Raycast right or left until there's no object blocking it
                    int i = 1;
                    Vector2 LoopCheckX = LoopCheck;
                    bool Nodeless = false;
                    while (!Nodeless && !CheckedNode) {

                        // Example: LoopCheck (5,3) with NodeDir.x = 1 scans (6,3), (7,3), and so
                        // on.
                        LoopCheckX = LoopCheck + new Vector2(NodeDir.x * i, 0);

                        //if we've reached the bounds, stop scanning this row
                        if (!Arc.MapGen.ValidPos(LoopCheckX)) {
                            Nodeless = true;
                            break;
                        }
                            
                        //did it reach destination?
                        if (LoopCheckX == Dest) {
                            // The node is placed at LoopCheck, the diagonal point, not at
                            // LoopCheckX. The search continues from there toward Dest.
                            NewNode(LoopCheck, Dest, Nodes[BestIndex]);
                            Nodeless = true;
                            CheckedNode = true;
                            break;
                        }

                        //this optimization means we're just going straight in a cardinal direction so if theres a wall we don't need to check more
                        if (!Arc.MapGen.CheckPath(SetType, (int)LoopCheckX.x, (int)LoopCheckX.y)) {
                            Nodeless = true;
                            break;
                        }

                        //prevents a null exception but checking bounds
                        if (Arc.MapGen.ValidPos(new Vector2((int)LoopCheckX.x, (int)LoopCheckX.y + 1))) {
                            //if the completed loop had no objects and there's an empty space above/below, the loop prepares to add as a new node
                            if (!Arc.MapGen.CheckPath(SetType, (int)LoopCheckX.x, (int)LoopCheckX.y + 1) || new Vector2((int)LoopCheckX.x, (int)LoopCheckX.y + 1) == Dest) {
                                if (!Nodeless) {
                                    NewNode(LoopCheck, Dest, Nodes[BestIndex]);
                                    Nodeless = true;
                                    CheckedNode = true;
                                    break;
                                }
                            }
                        }  
                        if (Arc.MapGen.ValidPos(new Vector2((int)LoopCheckX.x, (int)LoopCheckX.y - 1))) {
                            //double checking if it's also clear below
                            if (!Arc.MapGen.CheckPath(SetType, (int)LoopCheckX.x, (int)LoopCheckX.y - 1) || new Vector2((int)LoopCheckX.x, (int)LoopCheckX.y - 1) == Dest) {
                                if (!Nodeless) {
                                    NewNode(LoopCheck, Dest, Nodes[BestIndex]);
                                    Nodeless = true;
                                    CheckedNode = true;
                                    break;
                                }
                            }
                        }
                        i++;
                    }

                    //vertical
                    int j = 1;
                    Vector2 LoopCheckY = LoopCheck;
                    bool Nodeness = false;
                    while (!Nodeness && !CheckedNode) {

                        LoopCheckY = LoopCheck + new Vector2(0, NodeDir.y * j);

                        //out of bounds
                        if (!Arc.MapGen.ValidPos(LoopCheckY)) {
                            Nodeness = true;
                            break;
                        }

                        //reach destination
                        if (LoopCheckY == Dest) {
                            NewNode(LoopCheck, Dest, Nodes[BestIndex]);
                            Nodeness = true;
                            CheckedNode = true;
                            break;
                        }

                        //this optimization means we're just going straight in a cardinal direction so if theres a wall we don't need to check more
                        if (!Arc.MapGen.CheckPath(SetType, (int)LoopCheckY.x, (int)LoopCheckY.y)) {
                            Nodeness = true;
                            break;
                        }

                        //prevents a null exception but checking bounds
                        if (Arc.MapGen.ValidPos(new Vector2((int)LoopCheckY.x + 1, (int)LoopCheckY.y))) {
                            //if the completed loop had no objects and there's an empty space to the right/left, the loop prepares to add as a new node
                            if (!Arc.MapGen.CheckPath(SetType, (int)LoopCheckY.x + 1, (int)LoopCheckY.y) || new Vector2((int)LoopCheckY.x + 1, (int)LoopCheckY.y) == Dest) {
                                if (!Nodeness) {
                                    NewNode(LoopCheck, Dest, Nodes[BestIndex]);
                                    Nodeness = true;
                                    CheckedNode = true;
                                    break;
                                }
                            }
                        }  
                        if (Arc.MapGen.ValidPos(new Vector2((int)LoopCheckY.x - 1, (int)LoopCheckY.y))) {
                            if (!Arc.MapGen.CheckPath(SetType, (int)LoopCheckY.x - 1, (int)LoopCheckY.y) || new Vector2((int)LoopCheckY.x - 1, (int)LoopCheckY.y) == Dest) {
                                if (!Nodeness) {
                                    NewNode(LoopCheck, Dest, Nodes[BestIndex]);
                                    Nodeness = true;
                                    CheckedNode = true;
                                    break;
                                }
                            }
                        }
                        j++;
                    }

                    //if we're going diagonally we'll need to add a previous, non-diagonal tile as a node
                    if(Arc.MapGen.ValidPos(new Vector2((int)LoopCheck.x - (int)NodeDir.x, (int)LoopCheck.y))) {
                        if (!Arc.MapGen.CheckPath(SetType, (int)LoopCheck.x - (int)NodeDir.x, (int)LoopCheck.y) || new Vector2((int)LoopCheck.x - (int)NodeDir.x, (int)LoopCheck.y) == Dest) {
                            if (!CheckedNode) {
                                NewNode(LoopCheck, Dest, Nodes[BestIndex]);
                                CheckedNode = true;
                                break;
                            }
                        }
                    }
                    if(Arc.MapGen.ValidPos(new Vector2((int)LoopCheck.x, (int)LoopCheck.y - (int)NodeDir.y))) {
                        if (!Arc.MapGen.CheckPath(SetType, (int)LoopCheck.x, (int)LoopCheck.y - (int)NodeDir.y) || new Vector2((int)LoopCheck.x, (int)LoopCheck.y - (int)NodeDir.y) == Dest) {
                            if (!CheckedNode) {
                                NewNode(LoopCheck, Dest, Nodes[BestIndex]);
                                CheckedNode = true;
                                break;
                            }
                        }
                    }

                }
                // Nothing was found on this tile, so take the next step along the direction.
                iLoopCheck++;
            }
        }

        // Walk the parent links back from the end node, filling NodeList from its last slot toward
        // the front. Path then holds the nodes in order from start to destination.
        if (FoundPath) {
            //NodeList is used to get the path from the destination to the origin by looping in reverse.
            PathNode[] NodeList = new PathNode[MaxNodes];

            int EndIndex = NodeList.Length - 1;
            NodeList[EndIndex] = Nodes[BestIndex];

            //adding all the open nodes into nodelist in reverse
            while (NodeList[EndIndex].NodeParent != null) {
                NodeList[EndIndex - 1] = NodeList[EndIndex].NodeParent;
                EndIndex--;
            }

            // Example: a 3-node chain leaves EndIndex at MaxNodes - 3, so Path has 3 entries, with
            // the start node in Path[0].
            Path = new PathNode[(MaxNodes - EndIndex)];
            for (int j = 0; j < MaxNodes - EndIndex; j++) {
                Path[j] = NodeList[(EndIndex + j)];
            }
                
            return true;
        }
        return false;
	}

    /// <summary>
    /// Adds at most one node per tile, and OpenNodes maps each tile to its node. NodeCount is not
    /// checked against MaxNodes here; CreatePath stops early enough to stay inside the array.
    /// </summary>
    public void NewNode(Vector2 SentPos, Vector2 SentDest, PathNode SentParent) {
        //Prevent from creating new nodes at locations with nodes already
        if (OpenNodes[(int)SentPos.x,(int)SentPos.y] == null) {
            Nodes[NodeCount++] = new PathNode(SentPos, SentDest, SentParent);
            OpenNodes[(int)SentPos.x, (int)SentPos.y] = Nodes[NodeCount - 1];
        }
    }

    //Calculates which direction the best node option is
    Vector2 GetNodeDir(int SetType, PathNode SentNode, Vector2 SentDest) {
        Vector2 Dir = Vector2.zero;

        if (SentNode.NodeParent != null) {
            bool DoneDir = false;
            //Is the parent directly vertical or horizontal to the new opened node?
            if (SentNode.Pos.x - SentNode.NodeParent.Pos.x == 0 || SentNode.Pos.y - SentNode.NodeParent.Pos.y == 0) {
                if (!DoneDir) {
                    //same direction from previous node
                    if (!SentNode.CheckDir((SentNode.Pos - SentNode.NodeParent.Pos).normalized)) {
                        Dir = (SentNode.Pos - SentNode.NodeParent.Pos).normalized;
                        SentNode.SetDir(Dir);
                        DoneDir = true;
                    }
                }
                //Is the direction horizontal?
                if (SentNode.Pos.y - SentNode.NodeParent.Pos.y == 0) {
                    //0,1
                    if (!DoneDir) {
                        // Then try the two diagonals that keep the forward x and turn up or down.
                        // Each is taken only if the tile directly beside the node is a wall and
                        // the diagonal target has no node yet. Every candidate is marked tried,
                        // whether or not it is taken.
                        if (!SentNode.CheckDir(new Vector2((int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, 1))) {
                            if (Arc.MapGen.ValidPos(new Vector2(SentNode.Pos.x, SentNode.Pos.y + 1))) {
                                if (Arc.MapGen.ValidPos(SentNode.Pos + new Vector2((int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, 1))) {
                                    if (OpenNodes[(int)SentNode.Pos.x + (int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, (int)SentNode.Pos.y + 1] == null) {
                                        if (!Arc.MapGen.CheckPath(SetType, (int)SentNode.Pos.x, (int)SentNode.Pos.y + 1)) {
                                            Dir = new Vector2((int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, 1);
                                            DoneDir = true;
                                        }
                                    }
                                }
                            }
                            SentNode.SetDir(new Vector2((int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, 1));
                        }
                    }
                    //0,-1
                    if (!DoneDir) {
                        if (!SentNode.CheckDir(new Vector2((int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, -1))) {
                            if (Arc.MapGen.ValidPos(new Vector2((int)SentNode.Pos.x, SentNode.Pos.y - 1))) {
                                if (Arc.MapGen.ValidPos(SentNode.Pos + new Vector2((int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, -1))) {
                                    if (OpenNodes[(int)SentNode.Pos.x + (int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, (int)SentNode.Pos.y - 1] == null) {
                                        if (!Arc.MapGen.CheckPath(SetType, (int)SentNode.Pos.x, (int)SentNode.Pos.y - 1)) {
                                            Dir = new Vector2((int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, -1);
                                            DoneDir = true;
                                        }
                                    }
                                }
                            }
                            SentNode.SetDir(new Vector2((int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, -1));
                        }
                    }
                    //parent had all directions checked - parent reached dead end
                    if (!DoneDir) {
                        SentNode.Checked = true;
                    }

                }
                    
                else {//X == 0
                    //1,0
                    if (!DoneDir) {
                        // The same as the horizontal case with the axes swapped: keep the forward
                        // y and turn right or left.
                        if (!SentNode.CheckDir(new Vector2(1, (int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y))) {
                            if (Arc.MapGen.ValidPos(new Vector2((int)SentNode.Pos.x + 1, SentNode.Pos.y))) {
                                if (Arc.MapGen.ValidPos(SentNode.Pos + new Vector2(1, (int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y))) {
                                    if (OpenNodes[(int)SentNode.Pos.x + 1, (int)SentNode.Pos.y + (int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y] == null) {
                                        if (!Arc.MapGen.CheckPath(SetType, (int)SentNode.Pos.x + 1, (int)SentNode.Pos.y)) {
                                            Dir = new Vector2(1, (int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y);
                                            DoneDir = true;
                                        }
                                    }
                                }
                            }
                            SentNode.SetDir(new Vector2(1, (int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y));
                        }
                    }
                    //-1,0
                    if (!DoneDir) {
                        if (!SentNode.CheckDir(new Vector2(-1, (int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y))) {
                            if (Arc.MapGen.ValidPos(new Vector2((int)SentNode.Pos.x - 1, SentNode.Pos.y))) {
                                if (Arc.MapGen.ValidPos(new Vector2((int)SentNode.Pos.x - 1, (int)SentNode.Pos.y + (int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y))) {
                                    if (OpenNodes[(int)SentNode.Pos.x - 1, (int)SentNode.Pos.y + (int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y] == null) {
                                        if (!Arc.MapGen.CheckPath(SetType, (int)SentNode.Pos.x - 1, (int)SentNode.Pos.y)) {
                                            Dir = new Vector2(-1, (int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y);
                                            DoneDir = true;
                                        }
                                    }
                                }
                            }
                            SentNode.SetDir(new Vector2(-1, (int)(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y));
                        }
                    }
                    //parent had all directions checked - parent reached dead end
                    if (!DoneDir) {
                        SentNode.Checked = true;
                    }

                }
            }
                
            else {
                //1,0
                if (!DoneDir) {
                    // The node was reached diagonally. Try the x part of the move, then the y
                    // part, then the full diagonal, then the two mirrored diagonals. Rounding
                    // turns a normalized component such as 0.707 into 1.
                    if (!SentNode.CheckDir(new Vector2((int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), 0))) {
                        Dir = new Vector2((int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), 0);
                        SentNode.SetDir(Dir);
                        DoneDir = true;
                    }
                }
                //0,1
                if (!DoneDir) {
                    if (!SentNode.CheckDir(new Vector2(0, (int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))) {
                        Dir = new Vector2(0, (int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y));
                        SentNode.SetDir(Dir);
                        DoneDir = true;
                    }
                }
                //1,1
                if (!DoneDir) {
                    if (!SentNode.CheckDir(new Vector2((int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))) {
                        Dir = new Vector2((int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y));
                        SentNode.SetDir(Dir);
                        DoneDir = true;
                    }
                }
                //-1,1
                if (!DoneDir) {
                    if (!SentNode.CheckDir(new Vector2((int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))) {
                        // A mirrored diagonal is taken only if the side tile it wraps around is a
                        // wall and no node exists at its target.
                        if (Arc.MapGen.ValidPos(SentNode.Pos + new Vector2((int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), 0))) {
                            if (Arc.MapGen.ValidPos(SentNode.Pos + new Vector2((int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))) {
                                if (OpenNodes[(int)SentNode.Pos.x + (int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int)SentNode.Pos.y + (int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)] == null) {
                                    if (!Arc.MapGen.CheckPath(SetType, (int)SentNode.Pos.x + (int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int)SentNode.Pos.y)) {
                                        Dir = new Vector2((int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y));
                                        DoneDir = true;
                                    }
                                }
                            }
                        }
                        SentNode.SetDir(new Vector2((int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)));
                    }
                }
                //1,-1
                if (!DoneDir) {
                    if (!SentNode.CheckDir(new Vector2((int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))) {
                        if (Arc.MapGen.ValidPos(SentNode.Pos + new Vector2(0, (int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))) {
                            if (Arc.MapGen.ValidPos(SentNode.Pos + new Vector2((int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))) {
                                if (OpenNodes[(int)SentNode.Pos.x + (int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int)SentNode.Pos.y + (int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)] == null) {
                                    if (!Arc.MapGen.CheckPath(SetType, (int)SentNode.Pos.x, (int)SentNode.Pos.y + (int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y))) {
                                        Dir = new Vector2((int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y));
                                        DoneDir = true;
                                    }
                                }
                            }
                        }
                        SentNode.SetDir(new Vector2((int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)));
                    }
                }
                //parent had all directions checked - parent reached dead end
                if (!DoneDir) {
                    SentNode.Checked = true;
                }
            }
        }
        else {
            //when the starting node is generated, give it a direction to check the adjacent tiles
            float NodeDist = -1;

            for (int i = -1; i < 2; i++) {
                for (int j = -1; j < 2; j++) {
                    if (j != 0 || i != 0) {
                        Vector2 RawCheck = SentNode.Pos + new Vector2(j,i);
                        if (Arc.MapGen.ValidPos(RawCheck) && OpenNodes[(int)RawCheck.x,(int)RawCheck.y] == null) {
                            if (Arc.MapGen.CheckPath(SetType, (int)RawCheck.x, (int)RawCheck.y)) {
                                if(Vector2.Distance(RawCheck, SentDest) < NodeDist || NodeDist < 0) {
                                    if(!SentNode.CheckDir(new Vector2(j,i))) {
                                        NodeDist = Vector2.Distance(RawCheck, SentDest);
                                        Dir = new Vector2(j,i);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if(NodeDist < 0) {
                SentNode.Checked = true;
            }
            else {
                SentNode.SetDir(Dir);
            }
        }
        return Dir;
    }
}
