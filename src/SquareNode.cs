using UnityEngine;

/// <summary>
/// A node of a four-way grid: the playfield's cells and waves, and the options of the grid menus.
/// Neighbour slots are indexed by Adjacency; a null slot means there is no node that way.
/// </summary>
public class SquareNode : MonoBehaviour
{
    /// <summary>
    /// Neighbour directions, clockwise from north. The values match PF_Character.Direction (UP,
    /// RIGHT, DOWN, LEFT, NONE), and the opposite of a direction is two steps round.
    /// </summary>
    public enum Adjacency
    {
        NORTH = 0,
        EAST = 1,
        SOUTH = 2,
        WEST = 3,
        NONE = 4
    }

    public enum NodeState
    {
        EMPTY,
        FILLED
    }

    public NodeState state;

    /// <summary>
    /// Grid coordinates: x grows EAST and y grows NORTH. Nodes authored in a prefab (special-wave
    /// patterns) hold their offset from the pattern origin here.
    /// </summary>
    public int xCoord;
    public int yCoord;

    /// <summary>
    /// Four slots, one per Adjacency value below NONE.
    /// </summary>
    public SquareNode[] neighbors = new SquareNode[4];

    /// <summary>
    /// What the node shows; a menu parents its cursor to it.
    /// </summary>
    public GameObject content;

    /// <summary>
    /// Makes sure there are four neighbour slots, keeping any links that were authored.
    /// </summary>
    protected void Awake()
    {
        if (neighbors == null || neighbors.Length < 4)
            System.Array.Resize(ref neighbors, 4);
    }

    /// <summary>
    /// Links other in direction dir and this node back in the opposite direction. With null the
    /// node that was there loses its link back to this one too.
    /// </summary>
    public void ConnectNode(SquareNode other, Adjacency dir)
    {
        int opposite = ((int)dir + 2) % 4;
        SquareNode old = neighbors[(int)dir];
        if (old != null && old.neighbors[opposite] == this)
            old.neighbors[opposite] = null;

        neighbors[(int)dir] = other;
        if (other != null)
            other.neighbors[opposite] = this;
    }

    public bool IsNeighbor(SquareNode other)
    {
        return other != null && System.Array.IndexOf(neighbors, other) >= 0;
    }

    /// <summary>
    /// Worked out from the coordinates, not the links, so it also holds for nodes not linked yet.
    /// Anything but a one-step orthogonal offset gives NONE.
    /// </summary>
    public Adjacency GetNeighborRelationship(SquareNode other)
    {
        int dx = other.xCoord - xCoord;
        int dy = other.yCoord - yCoord;

        if (dx == 0 && dy == 1)
            return Adjacency.NORTH;
        if (dx == 1 && dy == 0)
            return Adjacency.EAST;
        if (dx == 0 && dy == -1)
            return Adjacency.SOUTH;
        if (dx == -1 && dy == 0)
            return Adjacency.WEST;
        return Adjacency.NONE;
    }
}
