using System;
namespace LORREVEX.Framework.IPStepAnalyze
{
	/// <summary>
	/// Static declaration
	/// </summary>
	public class StaticDeclaration : Declaration
	{
		public StaticDeclaration () {}
	}

	/// <summary>
	/// Header
	/// </summary>
	public class Header : Code
	{
		public Header () {}
	}

	/// <summary>
	/// methode definition
	/// </summary>
	public class MethodeDefinition : Block
	{
		/// <summary>
		/// Returns the methode name
		/// </summary>
		/// <returns>The method name.</returns>
		public string GetName()
		{
			// Takes the header text up to the first '(' and then up to the first ':', so "Foo(a:
			// int): bool" gives "Foo" and "Foo: bool" also gives "Foo". An empty header gives an
			// empty name.
			return GetHeaderNodes().GetCode().Split('(')[0].Split(':')[0];
		}

		/// <summary>
		/// Gets the header nodes.
		/// </summary>
		/// <returns>The header nodes.</returns>
		public Nodes GetHeaderNodes()
		{
			Nodes n = new Nodes();
			foreach(IpStepNode p in this.GetNodes())
			{
				// The header is every node before the first declaration or block. A Declaration is
				// tested first, though in this model it may also be a Block.
				if(p is Declaration || p is Block)
					break;
				
				n.Add(p);
			}
			
			return n;
		}

		/// <summary>
		/// Gets the block.
		/// </summary>
		/// <returns>The block.</returns>
		public Block GetBlock()
		{
			foreach(IpStepNode p in this.GetNodes())
				if(p is Block && !(p is Declaration))
					return (Block)p;
			
			// When no body is found, an empty Block is returned rather than null, so callers need
			// no null check.
			return new Block();
		}

		/// <summary>
		/// Gets the variables.
		/// </summary>
		/// <returns>The variables.</returns>
		public VariableDeclaration GetVariables()
		{
			foreach(IpStepNode p in this.GetNodes())
				if(p is VariableDeclaration)
					return (VariableDeclaration)p;
			
			// An empty declaration is returned when the method declares no variables.
			return new VariableDeclaration();
		}

		/// <summary>
		/// Gets the const.
		/// </summary>
		/// <returns>The const.</returns>
		public ConstDeclaration GetConst()
		{
			foreach(IpStepNode p in this.GetNodes())
				if(p is ConstDeclaration)
					return (ConstDeclaration)p;
			
			return new ConstDeclaration();
		}

        /// <summary>
        /// Default constructor
        /// </summary>
        public MethodeDefinition() { }
	}
	
	/// <summary>
	/// function definition.
	/// </summary>
	public class FunctionDefinition : MethodeDefinition
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public FunctionDefinition () {}
	}
}
