/*
 * A node for a grid path search. It stores a position, a parent link, a Checked flag and a cost
 * score. The score is the estimated distance to the destination plus the cost accumulated along
 * the parent chain. It also keeps eight flags recording which neighbour directions are already
 * closed.
 */
using UnityEngine;

public class PathNode
{
  public Vector2 Pos;
  public bool Checked;
  public int NodeWeight;
  public PathNode NodeParent;
  private int ParentWeight;

  private bool CR, CL, CU, CD, CUR, CUL, CDR, CDL;

  //--------------------------------------//

  public PathNode(Vector2 SentPos, Vector2 SentDest, PathNode SentParent)
  {
    Pos = SentPos;
    Checked = false;
    // The estimate is ten times the Manhattan distance, truncated. For example, from (2,3) to
    // (5,7) it is 3 plus 4, times 10, giving 70.
    NodeWeight = 10 * (int)(Mathf.Abs(SentPos.x - SentDest.x) + Mathf.Abs(SentPos.y - SentDest.y));
    NodeParent = SentParent;
    if (NodeParent != null)
    {
      // A step that shares x or y with its parent costs 10 per rounded unit, otherwise 14. A
      // one-cell diagonal has distance 1.41, which rounds to 1 and costs 14. The parent's
      // accumulated cost is added on top.
      if (Pos.x - NodeParent.Pos.x == 0 || Pos.y - NodeParent.Pos.y == 0)
      {
        ParentWeight = NodeParent.ParentWeight + (int)Mathf.Round(Vector2.Distance(Pos, NodeParent.Pos)) * 10;
      }
      else
      {
        ParentWeight = NodeParent.ParentWeight + (int)Mathf.Round(Vector2.Distance(Pos, NodeParent.Pos)) * 14;
      }
      NodeWeight += ParentWeight;
    }
  }

  //--------------------------------------//

  public bool CheckDir(Vector2 SentDir)
  {
    // Any vector other than the eight unit directions matches no branch and returns false.
    bool Closed = false;
    if (SentDir == new Vector2(1, 0))
    {
      Closed = CR;
    }
    if (SentDir == new Vector2(-1, 0))
    {
      Closed = CL;
    }
    if (SentDir == new Vector2(0, 1))
    {
      Closed = CU;
    }
    if (SentDir == new Vector2(0, -1))
    {
      Closed = CD;
    }
    if (SentDir == new Vector2(1, 1))
    {
      Closed = CUR;
    }
    if (SentDir == new Vector2(-1, 1))
    {
      Closed = CUL;
    }
    if (SentDir == new Vector2(1, -1))
    {
      Closed = CDR;
    }
    if (SentDir == new Vector2(-1, -1))
    {
      Closed = CDL;
    }
    return Closed;
  }

  //--------------------------------------//

  public void SetDir(Vector2 SentDir)
  {
    // Flags are only ever set to true, and other vectors are ignored.
    if (SentDir == new Vector2(1, 0))
    {
      CR = true;
    }
    if (SentDir == new Vector2(-1, 0))
    {
      CL = true;
    }
    if (SentDir == new Vector2(0, 1))
    {
      CU = true;
    }
    if (SentDir == new Vector2(0, -1))
    {
      CD = true;
    }
    if (SentDir == new Vector2(1, 1))
    {
      CUR = true;
    }
    if (SentDir == new Vector2(-1, 1))
    {
      CUL = true;
    }
    if (SentDir == new Vector2(1, -1))
    {
      CDR = true;
    }
    if (SentDir == new Vector2(-1, -1))
    {
      CDL = true;
    }
  }

}
