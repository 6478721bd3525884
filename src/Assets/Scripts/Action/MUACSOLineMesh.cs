/*
 * Builds a flat ribbon mesh of fixed width along a polyline in the XY plane, and rebuilds it
 * whenever segments is assigned. Each point gets two vertices, one on each side. The two ends get
 * extra cap vertices pushed half a width beyond the first and last points, so the line has square
 * ends.
 */
using UnityEngine;

using Weltavan.ActionPart.Stage;

public class MUACSOLineMesh : MUACStageElement {

	[SerializeField]
	private MeshRenderer _meshRenderer;

	[SerializeField]
	private MeshFilter _meshFilter;

	[SerializeField]
	private float _width;

	[SerializeField]
	private Vector3[] _segments;

	[SerializeField]
	private int _sortingOrder;

	[SerializeField, HideInInspector]
	private int _sortingLayerID;

	private Vector3[] _vertices;
	private int[] _triangles;
	private Vector2[] _uv;
	private Mesh _mesh;


	public Vector3[] segments {
		get {
			return _segments;
		}
		set {
			_segments = value;
			UpdateSegments();
		}
	}

	private void ClearMesh() {
		_meshFilter.sharedMesh = null;
		_mesh = null;
		_vertices = null;
		_uv = null;
		_triangles = null;
	}

	/// <summary>
	/// Writes quad i as two triangles over vertices 2i to 2i+3, (0,1,2) and (2,1,3) relative to 2i,
	/// so neighbouring quads share a vertex pair.
	/// </summary>
	private void SetTriangles(int[] t, int i) {
		var idx = i * 6;
		var idx2 = i * 2;
		t[0 + idx] = 0 + idx2;
		t[1 + idx] = 1 + idx2;
		t[2 + idx] = 2 + idx2;
		t[3 + idx] = 2 + idx2;
		t[4 + idx] = 1 + idx2;
		t[5 + idx] = 3 + idx2;
	}

	private void UpdateSegments() {
		// With fewer than two points there is no direction to build from, so the mesh is dropped.
		if(_segments.Length < 2) {
			ClearMesh();
			return;
		}
		// n points give 2n+4 vertices and n+1 quads: the start cap, n-1 body quads and the end
		// cap.
		_vertices = new Vector3[_segments.Length * 2 + 4];
		_uv = new Vector2[_vertices.Length];
		_triangles = new int[(_segments.Length + 1) * 2 * 3];
		for(int i = 0; i < _segments.Length; ++i) {
			if(i == 0) {
				var l = _segments[0];
				var r = _segments[1];
				var o = l;
				var t = r;
				var f = t - o;
				f.Normalize();
				var hw = _width * 0.5f;
				var fhw = f * hw;
				var o2 = o - fhw;
				var fhw3 = Vector3.Cross(f, Vector3.forward) * hw;
				// With points (0,0) and (4,0) and width 1, f is +X and the side vector is (0,-1,0)
				// times 0.5, so vertices 0 and 1 are (-0.5,-0.5) and (-0.5,0.5).
				_vertices[0] = o2 + fhw3;
				_vertices[1] = o2 - fhw3;
				_vertices[2] = o + fhw3;
				_vertices[3] = o - fhw3;
				// U is 0 at the start cap, 0.5 across the whole body and 1 at the end cap. V is 1
				// on the side-vector side and 0 on the other.
				_uv[0] = new Vector2(0f, 1f);
				_uv[1] = new Vector2(0f, 0f);
				_uv[2] = new Vector2(0.5f, 1f);
				_uv[3] = new Vector2(0.5f, 0f);
				SetTriangles(_triangles, 0);
				SetTriangles(_triangles, 1);
			}else if(i == _segments.Length - 1) {
				var l2 = _segments[i - 1];
				var r2 = _segments[i];
				var o3 = l2;
				var t2 = r2;
				var f2 = t2 - o3;
				f2.Normalize();
				var hw2 = _width * 0.5f;
				var fhw2 = f2 * hw2;
				var t3 = t2 + fhw2;
				var fhw4 = Vector3.Cross(f2, Vector3.forward) * hw2;
				_vertices[2 + i * 2] = t2 + fhw4;
				_vertices[3 + i * 2] = t2 - fhw4;
				_vertices[4 + i * 2] = t3 + fhw4;
				_vertices[5 + i * 2] = t3 - fhw4;
				_uv[2 + i * 2] = new Vector2(0.5f, 1f);
				_uv[3 + i * 2] = new Vector2(0.5f, 0f);
				_uv[4 + i * 2] = new Vector2(1f, 1f);
				_uv[5 + i * 2] = new Vector2(1f, 0f);
				SetTriangles(_triangles, i);
				SetTriangles(_triangles, i + 1);
			}else{
				var l3 = _segments[i - 1];
				var r3 = _segments[i];
				var r = _segments[i + 1];
				var o4 = l3;
				var t4 = r3;
				var t = r;
				var fb = t4 - o4;
				fb.Normalize();
				var fa = t - t4;
				fa.Normalize();
				// Interior points use the sum of the normalized incoming and outgoing directions,
				// so the side offset lies along the bisector of the corner.
				var f3 = (fb + fa);
				f3.Normalize();
				var hw3 = _width * 0.5f;
				var fhw5 = Vector3.Cross(f3, Vector3.forward) * hw3;
				_vertices[2 + i * 2] = t4 + fhw5;
				_vertices[3 + i * 2] = t4 - fhw5;
				_uv[2 + i * 2] = new Vector2(0.5f, 1f);
				_uv[3 + i * 2] = new Vector2(0.5f, 0f);
				SetTriangles(_triangles, i);
			}
		}
		_mesh = new Mesh();
		_mesh.vertices = _vertices;
		_mesh.uv = _uv;
		_mesh.triangles = _triangles;
		_meshFilter.sharedMesh = _mesh;
		_meshRenderer.sortingOrder = _sortingOrder;
		_meshRenderer.sortingLayerID = _sortingLayerID;
	}

}
