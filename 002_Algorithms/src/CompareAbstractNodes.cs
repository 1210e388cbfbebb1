/*
 * Orders exit nodes for the search heap by F cost, with the lower cost comparing as smaller.
 */
using System.Collections.Generic;

class CompareAbstractNodes : IComparer<ExitNode>
{
    public int Compare(ExitNode a, ExitNode b)
    {
        if (a.m_FCost > b.m_FCost)
            return 1;
        else if (a.m_FCost < b.m_FCost)
            return -1;
        else
            return 0;
    }
}
