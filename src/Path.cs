/*
 * Finds a tile path with an A*-style search using caller-supplied costs. The open list is scanned
 * for the lowest f score, that tile is closed, and each of its neighbours is added or improved
 * with g = cost so far and f = g plus half the estimate. The search stops as soon as the goal
 * enters the open list, then walks parent links back from the goal to build the route.
 */
using System;
using System.Collections.Generic;

internal class Path
{
    public delegate Int32 CostEstimateDelegate(Tile a, Tile b);

    public delegate Int32 EnterCostDelegate(Tile t);

    public Path()
    {
    }

    /// <summary>
    /// blockedCost marks a tile as impassable when EnterCost returns exactly that value. The result
    /// excludes start and ends with end; start to A to end yields A then end.
    /// </summary>
    public static Queue<Tile> FindPath(Tile start, Tile end, EnterCostDelegate EnterCost, Int32 blockedCost, CostEstimateDelegate CostEstimate)
    {
        List<Tile> open = new List<Tile>();
        List<Tile> closed = new List<Tile>();

        Dictionary<Tile, Int32> g = new Dictionary<Tile, Int32>();
        Dictionary<Tile, Int32> f = new Dictionary<Tile, Int32>();
        Dictionary<Tile, Tile> parent = new Dictionary<Tile, Tile>();

        open.Add(start);

        // Only the start uses the full estimate; neighbours below get half, which lets g weigh
        // more in their ordering.
        f[start] = CostEstimate(start, end);
        g[start] = 0;
        Tile current = null;

        // When start equals end, the loop never runs and the result holds only end.
        while (open.Count > 0 && !open.Contains(end))
        {
            Int32 lowestF = Int32.MaxValue;
            foreach (Tile t in open)
            {
                // With <=, ties go to the last matching tile in the open list.
                if(f[t] <= lowestF)
                {
                    lowestF = f[t];
                    current = t;
                }
            }
            open.Remove(current);
            closed.Add(current);

            Tile[] neighbors = current.GetNeighbors();


            foreach (Tile neighbor in neighbors)
            {
                if (closed.Contains(neighbor))
                {
                    continue;
                }
                
                if (open.Contains(neighbor))
                {
                    if (g[neighbor] > g[current] + EnterCost(neighbor))
                    {
                        g[neighbor] = g[current] + EnterCost(neighbor);
                        // A tile already open is re-parented when reaching it through current is
                        // cheaper.
                        f[neighbor] = (g[neighbor] + CostEstimate(neighbor, end)/2);
                        parent[neighbor] = current;
                    }
                }
                else
                {
                    Int32 moveCostToNeighbor = EnterCost(neighbor);
                    
                    // A blocked neighbour is closed so it is never examined again.
                    if (moveCostToNeighbor != blockedCost)
                    {
                        open.Add(neighbor);
                        g[neighbor] = g[current] + moveCostToNeighbor;
                        f[neighbor] = (g[neighbor] + CostEstimate(neighbor, end)/2);
                        parent[neighbor] = current;
                    }
                    else {
                        closed.Add(neighbor);
                    }
                }
            }
        }

        // An empty open list means the goal was never reached; callers get an empty queue rather
        // than null.
        if (open.Count == 0)
        {
            return new Queue<Tile>();
        }

        Stack<Tile> path = new Stack<Tile>();
        path.Push(end);

        Tile reversePathNode = end;

        // Follows parent links from end; start itself is never pushed.
        while (reversePathNode != start)
        {
            reversePathNode = parent[reversePathNode];
            if (reversePathNode != start)
            {
                path.Push(reversePathNode);
            }
        }

        // Popping the stack reverses the walk back into start-to-end order.
        Queue<Tile> output = new Queue<Tile>();

        while (path.Count > 0)
        {
            output.Enqueue(path.Pop());
        }

        return output;
    }
}
