/*
 * Keeps the cloud rendering server list in an XML file. The file is loaded once into an in-memory
 * XmlDocument, and every change is applied to that document and then written back in full to the
 * same path. Each server is a CloudWork element holding five child elements, which reading parses
 * and adding creates. Reads see only the loaded copy, so a later save from this instance
 * overwrites any changes made to the file since construction.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ValnoLio.Panorama.DataEntity.PanoEditor;
namespace ValnoLio.Panorama.DataAccess.PanoEditor
{
    public class CloudWorkXmlProvider
    {
        //创建一个文档实例
        private XmlDocument myDoc = new XmlDocument();
        //保存XML文件路径
        private string filePath = "";

        /// <summary>
        /// Load throws if the file is missing or not well-formed, so an instance always holds a
        /// parsed document; the path is kept for every later Save.
        /// </summary>
        public CloudWorkXmlProvider(string fileName)
        {
            myDoc.Load(fileName);
            filePath = fileName;
        }

        /// <summary>
        /// 查询所有云渲染服务器信息
        /// </summary>
        /// <returns></returns>
        public IList<CloudWork> GetAllCloudWork()
        {
            IList<CloudWork> c = new List<CloudWork>();
            try
            {
                //该节点的所有子节点
                XmlNodeList nodeList = myDoc.SelectNodes("//CloudWork");
                if (nodeList != null)
                {
                    CloudWork c1;
                    foreach (XmlNode node in nodeList)
                    {
                        c1 = new CloudWork();
                        // Each child must exist: a missing one makes SelectSingleNode return null
                        // and the InnerText access throw, which fails the whole read.
                        c1.CloudWorkId = Convert.ToInt64(node.SelectSingleNode("CloudWorkId").InnerText);
                        c1.CloudWorkIP = node.SelectSingleNode("CloudWorkIP").InnerText;
                        c1.CloudWorkName = node.SelectSingleNode("CloudWorkName").InnerText;
                        c1.CloudWorkNo = Convert.ToInt32(node.SelectSingleNode("CloudWorkNo").InnerText);
                        // Convert.ToBoolean accepts True or False in any case, which matches what
                        // bool.ToString writes in AddCloudWork.
                        c1.CloudWorkState = Convert.ToBoolean(node.SelectSingleNode("CloudWorkState").InnerText);

                        c.Add(c1);
                    }
                }
                return c;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 添加云渲染服务器
        /// </summary>
        /// <param name="work"></param>
        public void AddCloudWork(CloudWork work)
        {
            try
            {
                // Numbers and the bool are written with ToString, e.g. 42 and True, which
                // GetAllCloudWork parses back.
                XmlElement CloudWorkId = myDoc.CreateElement("CloudWorkId");
                XmlText CloudWorkIdtext = myDoc.CreateTextNode(work.CloudWorkId.ToString());

                XmlElement CloudWorkName = myDoc.CreateElement("CloudWorkName");
                XmlText CloudWorkNametext = myDoc.CreateTextNode(work.CloudWorkName);

                XmlElement CloudWorkIP = myDoc.CreateElement("CloudWorkIP");
                XmlText CloudWorkIPtext = myDoc.CreateTextNode(work.CloudWorkIP);

                XmlElement CloudWorkNo = myDoc.CreateElement("CloudWorkNo");
                XmlText CloudWorkNotext = myDoc.CreateTextNode(work.CloudWorkNo.ToString());

                XmlElement CloudWorkState = myDoc.CreateElement("CloudWorkState");
                XmlText CloudWorkStatetext = myDoc.CreateTextNode(work.CloudWorkState.ToString());

                //建立节点元素
                XmlNode NewNode = myDoc.CreateNode(XmlNodeType.Element, "CloudWork", "");

                // Each text node goes into the element appended just before it, so the children
                // are ordered Id, Name, IP, No, State.
                NewNode.AppendChild(CloudWorkId);
                NewNode.LastChild.AppendChild(CloudWorkIdtext);

                NewNode.AppendChild(CloudWorkName);
                NewNode.LastChild.AppendChild(CloudWorkNametext);

                NewNode.AppendChild(CloudWorkIP);
                NewNode.LastChild.AppendChild(CloudWorkIPtext);

                NewNode.AppendChild(CloudWorkNo);
                NewNode.LastChild.AppendChild(CloudWorkNotext);

                NewNode.AppendChild(CloudWorkState);
                NewNode.LastChild.AppendChild(CloudWorkStatetext);

                //保存当前元素
                XmlElement oldElem = myDoc.DocumentElement;
                //加入节点
                oldElem.AppendChild(NewNode);
                // The entry was appended as the root's last child; no existing entry is checked
                // for the same CloudWorkId before the save.
                myDoc.Save(filePath);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 删除云渲染服务器
        /// </summary>
        /// <param name="workId"></param>
        public void DeleteCloudWork(long workId)
        {
            // The parent of each matching CloudWorkId element, the whole CloudWork entry, is
            // removed. The InnerXml must equal the digits ToString gives, e.g. 7 with no
            // surrounding whitespace, and the file is saved even when nothing matched.
            XmlNodeList nodeList = myDoc.SelectNodes("//CloudWorkId");
            if (nodeList != null)
            {
                foreach (XmlNode node in nodeList)
                {
                    if (node.InnerXml == workId.ToString())
                        node.ParentNode.ParentNode.RemoveChild(node.ParentNode);
                }
            }

            myDoc.Save(filePath);
        }

        //修改云渲染服务器
        public void UpdateCloudWork(CloudWork work)
        {
            // Matches entries on their CloudWorkId text and overwrites the other four fields in
            // place; the id is never changed, and the file is saved even when no entry matches.
            XmlNodeList nodeList = myDoc.SelectNodes("//CloudWork");
            if (nodeList != null)
            {
                foreach (XmlNode node in nodeList)
                {
                    if (node.SelectSingleNode("CloudWorkId").InnerText == work.CloudWorkId.ToString())
                    {   
                        node.SelectSingleNode("CloudWorkIP").InnerText = work.CloudWorkIP;
                        node.SelectSingleNode("CloudWorkName").InnerText = work.CloudWorkName;
                        node.SelectSingleNode("CloudWorkNo").InnerText = work.CloudWorkNo.ToString();
                        node.SelectSingleNode("CloudWorkState").InnerText = work.CloudWorkState.ToString();

                    }
                }
            }

            myDoc.Save(filePath);
        }





    }
}
