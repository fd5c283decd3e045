using System.Collections.Generic;

namespace NordeRia.Entity
{
    public class Node
    {
        /// <summary>
        /// The child list starts empty, never null. ParentID starts at -1 so an unattached node is
        /// not mistaken for a child of ID 0.
        /// </summary>
        public Node()
        {
            Nodes = new List<Node>();
            this.ParentID = -1;
        }

        /// <summary>
        /// 节点ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 节点名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 父节点ID
        /// </summary>
        public int ParentID { get; set; }

        /// <summary>
        /// 字节点集合
        /// </summary>
        public List<Node> Nodes { get; set; }
    }
}
