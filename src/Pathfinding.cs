/*
 * Steers an agent toward a world position over the nodes of a NavigationData and returns the next
 * point to head for; the caller does the moving. Simple mode goes straight when a cast is clear
 * and otherwise to a visible node. Pathfinding mode searches a graph of mutually visible nodes,
 * reuses the result while the goal stays within one unit, and drops the graph on save load.
 */
using UnityEngine;
using System.Collections; using System.Collections.Generic;


public class Pathfinding : MonoBehaviour
	{
		
		
		public LayerMask navLayer;
		
		//Pathfinding Data
		private bool pf_inited = false;
		private Vector3 pf_dest = Vector3.zero;
		private List<Vector3> pf_path = new List<Vector3>();
		private List<List<int>> pf_connections = new List<List<int>>();
		private int pf_current = 0;
		public float naviRCsize = 0.1f;
		
		public bool gizmo_graph = true;
		public bool gizmo_points = true;
		public bool gizmo_path = true;
		public bool gizmo_current = true;
		
		public NavigationData navPointContainer;
		
		public enum NavigationType
		{
			Simple,
			Pathfinding,
		}
		
		public NavigationType navType;
		
		// Use this for initialization
		void Start ()
		{
			if(!navPointContainer)
				Debug.LogWarning("No NavigationData attached. The navigation can't work.");
			if(SavingManager.GetInstance())
				SavingManager.GetInstance().OnLoaded += ClearPathfinding;
		}
		
		Vector3 lastNavTargetPos = Vector3.zero;
		
		public Vector3 NavigateTowards(Vector3 pos)
		{
			if(!navPointContainer)
			{
				lastNavTargetPos = pos;
				return pos;
			}
			
			if(navType == NavigationType.Simple)
			{
				lastNavTargetPos = NavigateTowards_Simple(pos);
				return lastNavTargetPos;
			}
			else if(navType == NavigationType.Pathfinding)
			{
				lastNavTargetPos = NavigateTowards_Pathfinding(pos);
				return lastNavTargetPos;
			}
			else
			{
				Debug.Log("Couldn't pick navigation system");
				lastNavTargetPos = transform.position;
				return transform.position;
			}
		}
		
		void ClearPathfinding()
		{
			pf_inited = false;
			pf_path.Clear();
			pf_connections.Clear();
			pf_current = 0;
			// Moving the old goal 100 units up makes the next call fail the one-unit reuse test
			// and rebuild; a goal at the origin ends up 100 units away.
			pf_dest += Vector3.up * 100f;
		}
		
		/// <summary>
		/// Returns true when navLayer blocks the way. Size 0 uses a line cast, and a negative size
		/// means naviRCsize. A positive size sweeps a circle that stops size short, so its leading
		/// edge ends at end.
		/// </summary>
		bool Navi_RC(Vector3 start, Vector3 end, float size = 0)
		{
			if(size < 0) size = naviRCsize;
			if(size == 0) return (bool)Physics2D.Linecast(start, end, navLayer);
			else
			{
				Vector3 dir = end - start;
				RaycastHit2D circHit = Physics2D.CircleCast(start, size, dir.normalized, dir.magnitude-size, navLayer);
				return (bool) circHit;
			}
		}
		
		public Vector3 NavigateTowards_Pathfinding(Vector3 pos)
		{
			// The graph is built once: each node lists every other node reachable by a clear cast,
			// which costs n×(n−1) casts for n nodes.
			if(!pf_inited)
			{
				for(int i = 0; i < navPointContainer.points.Length; i++)
				{
					List<int> connections = new List<int>();
					for(int j = 0; j < navPointContainer.points.Length; j++)
					{
						if(i == j) continue;
						if(!Navi_RC(navPointContainer.points[i], navPointContainer.points[j], naviRCsize))
							connections.Add(j);
					}
					pf_connections.Add(connections);
				}
				pf_inited = true;
			}
			
			// Reuse: advance once within 0.5 units of the current waypoint. Past the last
			// waypoint, go straight for the goal if it is visible, else to the stored goal.
			if((pos - pf_dest).magnitude < 1 && pf_path != null)
			{
				if(pf_current < pf_path.Count)
				{
					if((transform.position - pf_path[pf_current]).magnitude < 0.5f) pf_current++;
					if(pf_current < pf_path.Count)
						return pf_path[pf_current];
					else return pf_dest;
				}
				else
				{
					if(!Navi_RC(transform.position, pos, naviRCsize)) return pos;
					else return pf_dest;
				}
			}
			
			pf_dest = pos;
			pf_current = 0;
			
			// The start is the closest node with a clear cast from the agent, or, if none is
			// visible, simply the closest node.
			int indexOfNearest = -1;
			float distOfNearest = float.PositiveInfinity;
			for(int i = 0; i < navPointContainer.points.Length; i++)
			{
				if(Navi_RC(transform.position, navPointContainer.points[i], naviRCsize)) continue;
				float dist = (transform.position - navPointContainer.points[i]).magnitude;
				if(dist < distOfNearest)
				{
					distOfNearest = dist;
					indexOfNearest = i;
				}
			}
			if(indexOfNearest < 0)
			{
				Debug.Log("Attempting to get nearest starting point without linecasting.");
				distOfNearest = float.PositiveInfinity;
				for(int i = 0; i < navPointContainer.points.Length; i++)
				{
					float dist = (transform.position - navPointContainer.points[i]).magnitude;
					if(dist < distOfNearest)
					{
						distOfNearest = dist;
						indexOfNearest = i;
					}
				}
			}
			
			if(indexOfNearest >= 0)
			{
				// Source: https://en.wikipedia.org/wiki/Pathfinding
				float[] g = new float[navPointContainer.points.Length];
				int[] cf = new int[navPointContainer.points.Length];
				
				// g is the best known cost per node, with -1 meaning unreached; cf is the
				// predecessor on that route.
				for(int i = 0; i < g.Length; i++)
				{
					g[i] = -1;
				}
				g[indexOfNearest] = (transform.position - navPointContainer.points[indexOfNearest]).magnitude;
				
				List<int> Q = new List<int>();
				Q.Add(indexOfNearest);
				// Q is a FIFO queue capped at 1000 pops, and a node is queued again whenever a
				// cheaper route reaches it.
				for(int d = 1000; Q.Count > 0 && d > 0 && pf_connections.Count > 0; d--)
				{
					// The first popped node that sees the goal ends the search. Following cf back
					// to the start (at most 100 steps) and reversing gives the start, any
					// intermediate nodes, then that node. If the start itself sees the goal, the
					// path is just the start.
					if(!Navi_RC(navPointContainer.points[Q[0]], pos, naviRCsize))
					{
						List<int> curPF = new List<int>();
						for(int x = Q[0], l = 100; x != indexOfNearest && l > 0; l--)
						{
							curPF.Add(x);
							x = cf[x];
						}
						//A path has been found
						pf_path.Clear();
						pf_path.Add(navPointContainer.points[indexOfNearest]);
						for(int e = curPF.Count-1; e >= 0; e--)
						{
							pf_path.Add(navPointContainer.points[curPF[e]]);
						}
						pf_current = 0;
						return pf_path[pf_current];
					}
					else
						for(int e = 0; e < pf_connections[Q[0]].Count; e++)
						{
							float h = (navPointContainer.points[Q[0]] - navPointContainer.points[pf_connections[Q[0]][e]]).magnitude;
							h += g[Q[0]];
							// The cost through Q[0] is its cost plus the edge length: g[Q[0]] = 2
							// and an edge of 1.5 give 3.5, which replaces a neighbour's 4 and
							// re-queues it.
							if(g[pf_connections[Q[0]][e]] < 0 || g[pf_connections[Q[0]][e]] > h)
							{
								g[pf_connections[Q[0]][e]] = h;
								cf[pf_connections[Q[0]][e]] = Q[0];
								Q.Add(pf_connections[Q[0]][e]);
							}
						}
					Q.RemoveAt(0);
				}
			}
			else
			{
				Debug.Log("Couldn't find a starting point for the pathfinding.");
				return transform.position;
			}
			
			// If no node sees the goal within the cap, the agent is told to stay in place.
			return transform.position;
		}
		
		public Vector3 NavigateTowards_Simple(Vector3 pos)
		{
			Vector3 dir = pos - transform.position;
			RaycastHit2D dirCirc = Physics2D.CircleCast(transform.position, 0.1f, dir, dir.magnitude, navLayer);
			// A clear cast returns the goal itself. Otherwise nodes with a clear line to the agent
			// become candidates, and with no candidates the goal is returned.
			if(dirCirc)
			{
				//Get target line of sight
				List<Vector3> interPoints = new List<Vector3>();
				for(int i = 0; i < navPointContainer.points.Length; i++)
				{
					if(Physics2D.Linecast(navPointContainer.points[i], transform.position, navLayer)) continue;
					interPoints.Add(navPointContainer.points[i]);
				}
				
				if(interPoints.Count == 1)
					return interPoints[0];
				else if (interPoints.Count > 1)
				{
					// The nearest candidate that also sees the goal wins. If none does, pointToAll
					// keeps the goal as a marker and the nearest other candidate is returned.
					float pointToWorldDist = float.PositiveInfinity;
					Vector3 pointToAll = pos;
					float miscPointDist = float.PositiveInfinity;
					Vector3 miscPoint = pos;
					for(int i = 0; i < interPoints.Count; i++)
					{
						float wdist = (transform.position - interPoints[i]).magnitude;
						if(!Physics2D.Linecast(interPoints[i], pos, navLayer))
						{
							if(wdist < pointToWorldDist)
							{
								pointToWorldDist = wdist;
								pointToAll = interPoints[i];
							}
						}
						else
						{
							if(wdist < miscPointDist)
							{
								miscPointDist = wdist;
								miscPoint = interPoints[i];
							}
						}
					}
					if(pointToAll == pos) return miscPoint;
					else
					return pointToAll;
				}
			}
			return pos;
		}
		
		void OnDrawGizmosSelected()
		{
			////Points
			if(gizmo_points && navPointContainer)
				for(int i = 0; i < navPointContainer.points.Length; i++)
				{
					Gizmos.color = Color.cyan;
					Gizmos.DrawSphere(navPointContainer.points[i], 0.1f);
				}
			/////Nav data
			if(pf_path != null)
			{
				//Connections
				if(gizmo_graph)
				{
					Gizmos.color = Color.blue;
					for(int i = 0; i < pf_connections.Count; i++)
						for(int j = 0; j < pf_connections[i].Count; j++)
							Gizmos.DrawLine(navPointContainer.points[i], navPointContainer.points[pf_connections[i][j]]);
				}
				
				///Pathfinding
				if(gizmo_path)
				{
					Gizmos.color = Color.red;
					for(int i = 0; i < pf_path.Count-1; i++)
					{
						Gizmos.DrawLine(pf_path[i], pf_path[i+1]);
					}
				}
				//Current direction
				if(gizmo_current)
				{
					Gizmos.color = Color.green;
					Gizmos.DrawLine(transform.position, lastNavTargetPos);
				}
			}
		}
	}
