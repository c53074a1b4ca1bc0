/*
 * Keeps each node's parent and child list consistent: AddChild, RemoveChild and SetParent update
 * both sides, so through them a node has at most one parent.
 */
using System.Collections.Generic;

namespace syvelin.Eden
{
	/// <summary>
	/// A node of the scene tree: a parent and an ordered list of children.
	/// </summary>
	public class Tree
	{
		private Tree m_parent = null;
		private List<Tree> m_children = new List<Tree>();

		public Tree()
		{
		}

		public Tree parent
		{
			get { return m_parent; }
		}

		public List<Tree> children
		{
			get { return m_children; }
		}

		public void AddChild(Tree child)
		{
			// Detaching from the old parent first moves the child, and re-adding it to the same
			// parent moves it to the end of the list.
			if (child.m_parent != null)
			{
				child.m_parent.RemoveChild(child);
			}
			child.m_parent = this;
			m_children.Add(child);
		}

		public void RemoveChild(Tree child)
		{
			if (m_children.Remove(child))
			{
				child.m_parent = null;
			}
		}

		public void RemoveAllChildren()
		{
			for (int i = 0; i < m_children.Count; i++)
			{
				m_children[i].m_parent = null;
			}
			m_children.Clear();
		}

		public void SetParent(Tree parent)
		{
			if (parent != null)
			{
				parent.AddChild(this);
			}
			else if (m_parent != null)
			{
				m_parent.RemoveChild(this);
			}
		}
	}
}
