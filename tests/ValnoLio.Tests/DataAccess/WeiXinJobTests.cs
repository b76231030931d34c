/*
 * Tests the WeiXin forum, reply, activity, wall, message, tool and manager providers against the
 * editor database. Most finders take a query object and return the matched list, with the total in
 * an out count. When isPage is set, CurrentIndex (counted from 1) and PageSize cut the list while
 * count stays the full match. Fresh campus and manager ids from Databases.NextId keep each run's
 * rows apart, and results from whole-table searches are narrowed by campus in the test.
 */
using System;
using System.Linq;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataAccess.WeiXin;
using ValnoLio.Panorama.DataEntity.WeiXin;
using Xunit;

namespace ValnoLio.Tests.DataAccess
{
    /// <summary>The WeiXin providers on the editor database: save, list and query for each.</summary>
    [Collection("DataAccess")]
    public class WeiXinJobTests
    {
        [Fact]
        public void ForumPostsAndRepliesAreSavedListedAndPaged()
        {
            long campus = Databases.NextId(), manager = Databases.NextId();
            // There are three posts of three types, and two of the titles contain "exam".
            foreach (var (title, type) in new[] { ("exam notes", BBSInfoType.Article), ("room to rent", BBSInfoType.Rent), ("exam vote", BBSInfoType.Vote) })
            {
                BBSInfoProvider.SaveBBSInfo(new BBSInfo { CampusId = campus, ManagerId = manager, Title = title, Content = "c", Type = type, PublishDate = DateTime.Now });
            }
            int count;
            // The title search matches "exam" inside "exam notes" and "exam vote". The query names
            // no campus, so other campuses' rows are filtered out afterwards.
            var exam = BBSInfoProvider.FindBBSInfoByTitle(new BBSInfoQuery { Title = "exam" }, out count).Where(i => i.CampusId == campus).ToList();
            Assert.Equal(2, exam.Count);
            // Page 2 of size 2 over the campus's three posts holds the third post alone, while
            // count still reports 3.
            Assert.Single(BBSInfoProvider.FindBBSInfoByCampusId(new BBSInfoQuery { CampusId = campus, isPage = true, CurrentIndex = 2, PageSize = 2 }, out count));
            Assert.Equal(3, count);
            // Type takes an array of enum values and matches any of them, here the rent post and
            // the vote post.
            Assert.Equal(2, BBSInfoProvider.FindBBSInfoByType(new BBSInfoQuery { CampusId = campus, Type = new Enum[] { BBSInfoType.Rent, BBSInfoType.Vote } }, out count).Count);
            Assert.Equal(3, BBSInfoProvider.FindBBSInfoByManagerId(new BBSInfoQuery { CampusId = campus, ManagerId = manager }, out count).Count);
            // Finding by InfoId also goes through a query object; it returns one post, or null
            // once the post is deleted.
            BBSInfo post = BBSInfoProvider.FindBBSInfoByInfoId(new BBSInfoQuery { InfoId = exam[0].InfoId });
            Assert.Equal(exam[0].Title, post.Title);

            BBSReplyProvider.SaveBBSReply(new BBSReply { InfoId = post.InfoId, ManagerId = manager, Content = "r1", ReplyTime = DateTime.Now });
            BBSReplyProvider.SaveBBSReply(new BBSReply { InfoId = post.InfoId, ManagerId = manager, Content = "r2", ReplyTime = DateTime.Now });
            // With two replies on the post and page 1 of size 1, one reply comes back and count is
            // 2.
            Assert.Single(BBSReplyProvider.FindBBSReplyByBBSInfoId(new BBSReplyQuery { InfoId = post.InfoId, isPage = true, CurrentIndex = 1, PageSize = 1 }, out count));
            Assert.Equal(2, count);

            BBSInfoProvider.BBSInfoDelete(post);
            Assert.Null(BBSInfoProvider.FindBBSInfoByInfoId(new BBSInfoQuery { InfoId = post.InfoId }));
        }

        [Fact]
        public void ForumPostsFoundByTitleArePaged()
        {
            string title = "paged " + Databases.NextId();
            foreach (string t in new[] { " a", " b", " c" })
            {
                // The titles share a unique prefix followed by " a", " b" and " c", so the title
                // search matches exactly these three.
                BBSInfoProvider.SaveBBSInfo(new BBSInfo { Title = title + t, Content = "c", Type = BBSInfoType.Article, PublishDate = DateTime.Now });
            }
            int count;
            // Page 2 of size 2 holds the third post, and count is 3.
            Assert.Single(BBSInfoProvider.FindBBSInfoByTitle(new BBSInfoQuery { Title = title, isPage = true, CurrentIndex = 2, PageSize = 2 }, out count));
            Assert.Equal(3, count);
        }

        [Fact]
        public void ActivitiesWallMessagesToolsAndManagersAreSavedAndQueried()
        {
            long campus = Databases.NextId();
            CampusActivityProvider.Save(new CampusActivity { CampusId = campus, Subject = "low", OrderNum = 1, ActivityDate = DateTime.Now, PublishDate = DateTime.Now });
            CampusActivityProvider.Save(new CampusActivity { CampusId = campus, Subject = "high", OrderNum = 9, ActivityDate = DateTime.Now, PublishDate = DateTime.Now });
            int count;
            // With one activity per page, page 1 holds "high", so activities come ordered by
            // OrderNum descending, 9 before 1; count is 2.
            Assert.Equal("high", CampusActivityProvider.GetActivityByCmapusId(new CampusQuery { CampusId = campus, isPage = true, CurrentIndex = 1, PageSize = 1 }, out count).Single().Subject);
            Assert.Equal(2, count);

            ExpressingWallProvider.SaveExpressing(new ExpressingWall { CampusId = campus, FromManagerName = "a", ToManagerName = "Lily", Content = "hi", ExpressingDate = DateTime.Now });
            ExpressingWallProvider.SaveExpressing(new ExpressingWall { CampusId = campus, FromManagerName = "b", ToManagerName = "Tom", Content = "hi", ExpressingDate = DateTime.Now });
            Assert.Equal(2, ExpressingWallProvider.FindExpressingByCampusId(new ExpressingQuery { CampusId = campus }, out count).Count);
            // ToManagerName "om" matches "Tom" as a substring but not "Lily".
            Assert.Equal("Tom", ExpressingWallProvider.FindExpressingByName(new ExpressingQuery { CampusId = campus, ToManagerName = "om" }, out count).Single().ToManagerName);

            string openId = "open" + campus;
            // The OpenId built from the campus id ties this message and the manager below to this
            // run.
            MessageProvider.SaveOrUpdateMessage(new Message { OpenId = openId, Content = "hello", ContactDate = DateTime.Now });
            Assert.Contains(MessageProvider.GetAllMessage(), m => m.OpenId == openId);

            var tool = new SysCommonTool { ToolName = "map", ToolUrl = "http://127.0.0.1/map" };
            // SaveSysCommonTool fills ToolId, which is read back through GenericProvider.
            SysCommonToolProvider.SaveSysCommonTool(tool);
            Assert.Equal("map", GenericProvider<SysCommonTool>.FindById(tool.ToolId, true).ToolName);

            var manager = new SysManager { OpenId = openId, NickName = "nick", CampusId = campus, RegistDate = DateTime.Now };
            SysManagerProvider.SaveOrUpdateSysManager(manager);
            manager.NickName = "nick2";
            // The second SaveOrUpdateSysManager on the same object updates it: the nickname read
            // back by ManagerId is the new one, and the OpenId finds the same manager.
            SysManagerProvider.SaveOrUpdateSysManager(manager);
            Assert.Equal("nick2", SysManagerProvider.FindSysManagerById(manager.ManagerId).NickName);
            Assert.Equal(manager.ManagerId, SysManagerProvider.FindSysManagerByOpenId(openId).ManagerId);
        }
    }
}
