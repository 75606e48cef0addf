/*
 * NPC whose only extra action opens the community-link announcement board.
 */
using UnityEngine;

/// <summary>
/// 打开社区链接公告板的NPC
/// </summary>
public class EATestRobot : BasicNPC
{

    public void ShowCommunityLinkBoard()
    {
        UIManager.UIMInstance.AnnBoardMng.OpenAnnBoard(AnnouncementBoardMng.FormOfAnnBoard.CommunityLink);
    }
}
