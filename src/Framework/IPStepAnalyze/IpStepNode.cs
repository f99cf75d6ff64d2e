using System.Collections.Generic;
using System.Text;

namespace LORREVEX.Framework.IPStepAnalyze
{
    /// <summary>
    /// A node of analysed step code; its code is its text.
    /// </summary>
    public class IpStepNode
    {
        public IpStepNode()
        {
            Text = string.Empty;
        }

        /// <summary>
        /// Source text of the node.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The node's code.
        /// </summary>
        public virtual string GetCode()
        {
            return Text;
        }
    }

    /// <summary>
    /// A piece of plain code.
    /// </summary>
    public class Code : IpStepNode
    {
    }

    /// <summary>
    /// A node made of child nodes; its code is theirs in order.
    /// </summary>
    public class Block : IpStepNode
    {
        private readonly Nodes nodes = new Nodes();

        /// <summary>
        /// The child nodes.
        /// </summary>
        public Nodes GetNodes()
        {
            return nodes;
        }

        public override string GetCode()
        {
            return nodes.GetCode();
        }
    }

    /// <summary>
    /// A declaration section, a block of declarations.
    /// </summary>
    public class Declaration : Block
    {
    }

    /// <summary>
    /// The variable declarations of a method.
    /// </summary>
    public class VariableDeclaration : Declaration
    {
    }

    /// <summary>
    /// The constant declarations of a method.
    /// </summary>
    public class ConstDeclaration : Declaration
    {
    }

    /// <summary>
    /// A list of nodes.
    /// </summary>
    public class Nodes : List<IpStepNode>
    {
        /// <summary>
        /// The code of the nodes in order.
        /// </summary>
        public string GetCode()
        {
            StringBuilder code = new StringBuilder();
            foreach (IpStepNode node in this)
            {
                code.Append(node.GetCode());
            }
            return code.ToString();
        }
    }
}
