/*
 * A typed list of OracleQueueAgent built on CollectionBase, where each method forwards to the base
 * List and the indexer casts on read. Contains, IndexOf and Remove go through the agents' Equals,
 * so they match by name, address and protocol rather than by reference. SameContents compares two
 * collections position by position.
 */
using System;
using System.Collections;
using System.Data.Common;
namespace JallaRel.Oracle
{
	public class OracleQueueAgentCollection : CollectionBase
	{
		public OracleQueueAgentCollection()
		{
		}
		/// <summary>
		/// The array must not be null, because its Length is read. Elements are added in array
		/// order.
		/// </summary>
		public OracleQueueAgentCollection(OracleQueueAgent [] agents )
		{
			for(int i = 0; i < agents.Length; i++)
			{
				Add(agents[i]);
			}
		}
        public void Insert(int index, OracleQueueAgent agent)
        {
            List.Insert(index, agent);
        }

        public void Add(OracleQueueAgent agent)
        {
            List.Add(agent);
        }

        /// <summary>
        /// Builds a new agent with Protocol left at 0 and appends it.
        /// </summary>
        public void Add(string name, string address)
        {
            List.Add(new OracleQueueAgent(name, address));
        }

        public bool Contains(OracleQueueAgent agent)
        {
            return List.Contains (agent);
        }
        
        public int IndexOf(OracleQueueAgent agent)
        {
            return List.IndexOf (agent);
        }
        
        public void CopyTo(OracleQueueAgent[] arr, int index)
        {
            List.CopyTo (arr, index);
        }
        
        public void Remove(OracleQueueAgent agent)
        {
            List.Remove (agent);
        }
        
        public OracleQueueAgent this[int index]
        {
            get
            {
                return (OracleQueueAgent)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// Two null collections count as the same, and one null as different. Otherwise the counts
        /// must match and each index must hold equal agents, so order matters: [A,B] against [B,A]
        /// returns false.
        /// </summary>
        internal static bool SameContents(OracleQueueAgentCollection collection1, OracleQueueAgentCollection collection2)
		{
			if (collection1 == null || collection2 == null)
			{
				if (collection1 == null && collection2 == null)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			if (collection1.Count != collection2.Count)
			{
				return false;
			}

			for (int i=0; i<collection1.Count; i++)
			{
				if (!object.Equals(collection1[i], collection2[i]))
				{
					return false;
				}
			}

			return true;
		}
	}
}
