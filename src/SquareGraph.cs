using UnityEngine;

/// <summary>
/// A grid of SquareNodes under this object. The playfield sets width and height and calls Setup,
/// which builds the cells. A menu's graph is authored: its nodes are the SquareNodes below it.
/// </summary>
public class SquareGraph : MonoBehaviour
{
    public int width = 12;
    public int height = 6;

    /// <summary>
    /// Instantiated once per node by Setup; it must carry a PF_Cell.
    /// </summary>
    public GameObject nodePrefab;

    private SquareNode[] nodeList;
    private SquareNode[,] nodeArray;

    /// <summary>
    /// Every node. Setup fills it column by column; a menu's graph, when none are set, takes the
    /// SquareNodes below it in hierarchy order on first use.
    /// </summary>
    public SquareNode[] nodes
    {
        get
        {
            if (nodeList == null || nodeList.Length == 0)
                nodeList = GetComponentsInChildren<SquareNode>(true);
            return nodeList;
        }
        set { nodeList = value; }
    }

    /// <summary>
    /// Indexed [x, y], built by Setup.
    /// </summary>
    public SquareNode[,] NodeArray
    {
        get { return nodeArray; }
    }

    /// <summary>
    /// Builds width x (2 * height) cells at this object's position + (x, 0, y), linked to their
    /// four neighbours. Rows at and above height are the spawner rows.
    /// </summary>
    public void Setup()
    {
        nodeArray = new SquareNode[width, height * 2];
        nodeList = new SquareNode[width * height * 2];

        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height * 2; ++y)
            {
                GameObject g = Instantiate(nodePrefab, transform.position + new Vector3(x, 0, y), Quaternion.identity);
                g.transform.parent = transform;
                g.name = "Cell " + x + "," + y;

                PF_Cell cell = g.GetComponent<PF_Cell>();
                cell.xCoord = x;
                cell.yCoord = y;
                cell.spawner = (y >= height);

                nodeArray[x, y] = cell;
                nodeList[x * height * 2 + y] = cell;

                if (x > 0)
                    nodeArray[x - 1, y].ConnectNode(cell, SquareNode.Adjacency.EAST);
                if (y > 0)
                    nodeArray[x, y - 1].ConnectNode(cell, SquareNode.Adjacency.NORTH);
            }
        }
    }

    public SquareNode GetNode(int x, int y)
    {
        return nodeArray[x, y];
    }
}
