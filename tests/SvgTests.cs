/*
 * Tests the svg program in two ways: it writes SVG text to a file under Dir, sends the file's path
 * to svgLoader, and inspects the child objects tagged svg that appear; the checks cover their
 * names, mesh vertices and triangle indices, material colours, and the GL lines drawn in outline
 * mode. One test routes the HTTP proxy to a local TCP listener, so the download can be held back
 * and the loading message observed. The Triangulator is also tested directly on plain polygons by
 * summing signed triangle areas.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Level 3 of the svg program: svgLoader, svgImporter, ToggleWireframe, drawWires, Outline, Triangulator.
public class SvgTests : Play
{
	/// <summary>
	/// One polygon, one rect and one path, with the fill given by attribute on two of them and by
	/// style on the other, so a load yields children named crown, trunk and ground.
	/// </summary>
	const string Tree = "<svg xmlns='http://www.w3.org/2000/svg' width='200' height='200'>"
		+ "<polygon id='crown' points='100,10 160,110 40,110' fill='#2a2'/>"
		+ "<rect id='trunk' x='90' y='110' width='20' height='60' style='fill:#852'/>"
		+ "<path id='ground' d='M 20 180 h 160 v 10 h -160 z' fill='#080'/></svg>";

	// A stand-in for the web: answers every request (up to four) with the SVG once Go is set.
	sealed class Web : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system pick a free port, which Port reads back once the listener has
		/// started.
		/// </summary>
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly Task task;
		public readonly ManualResetEventSlim Go = new ManualResetEventSlim();
		/// <summary>
		/// Collects the text of every request received, one after another.
		/// </summary>
		public string Request = "";
		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

		public Web(string body)
		{
			listener.Start();
			task = Task.Run(() => {
				// Serves at most four connections, each answered once and then closed.
				for (int i = 0; i < 4; i++)
					using (TcpClient c = listener.AcceptTcpClient()) {
						c.ReceiveTimeout = 5000;
						NetworkStream s = c.GetStream();
						byte[] buf = new byte[4096];
						string req = "";
						// Reads until the blank line that ends the headers or until the client
						// closes; any request body is not read.
						for (int n; !req.Contains("\r\n\r\n") && (n = s.Read(buf, 0, buf.Length)) > 0;)
							req += Encoding.ASCII.GetString(buf, 0, n);
						Request += req;
						Go.Wait(5000);
						byte[] b = Encoding.UTF8.GetBytes(body);
						// Content-Length counts the UTF-8 bytes of the body, so the reply is
						// framed correctly even if the body has non-ASCII text.
						s.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + b.Length + "\r\nConnection: close\r\n\r\n"));
						s.Write(b);
					}
			});
		}

		public void Dispose()
		{
			// Setting Go first releases a handler waiting to reply, and stopping the listener ends
			// a pending accept; the resulting fault comes out of Wait as an AggregateException and
			// is discarded.
			Go.Set();
			listener.Stop();
			try { task.Wait(5000); } catch (AggregateException) { }
		}
	}

	/// <summary>
	/// Only direct children of svgLoader tagged svg count, in child order.
	/// </summary>
	static GameObject[] Shapes() =>
		Find("svgLoader").transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.tag == "svg").ToArray();
	static GameObject Shape(string name) => Shapes().First(g => g.name == name);
	static bool Shown(string text) => GUIHost.Drawn.Any(d => d.text != null && d.text.StartsWith(text));

	// Boots the svg program with the SVG as a file of the data folder, loaded as the page would ask.
	void Load(string svg)
	{
		string file = Path.Combine(Dir, "test.svg");
		Directory.CreateDirectory(Dir);
		File.WriteAllText(file, svg);
		Boot("svg");
		// One frame lets the program start before the load message is sent, and three more let the
		// shapes be built.
		Run("frames 1", "send svgLoader svgLoad " + file, "frames 3");
	}

	[Fact]
	public void SvgSwap_LoadsFromItsAddress()
	{
		// DefaultProxy is shared by the whole process, so it is restored in finally; otherwise
		// later HTTP clients would keep going through this listener.
		IWebProxy proxy = HttpClient.DefaultProxy;
		using Web web = new Web(Tree);
		try {
			// Because the request goes through a proxy, its request line carries the absolute
			// address, which the StartsWith check on Request relies on.
			HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + web.Port);
			Load("<svg><rect id='old' x='0' y='0' width='10' height='10'/></svg>");
			Run("press SVGswap", "frames 2");
			Assert.True(Shown("loading"));
			web.Go.Set();
			// Polls up to 300 times, sleeping 10 ms and running a frame each time, until the
			// downloaded shapes appear.
			for (int i = 0; i < 300 && Shapes().Length == 0; i++) { Thread.Sleep(10); Run("frames 1"); }
			Run("frames 2");
			Assert.StartsWith("GET http://svg-demo.example/Unity/svg/tree.svg ", web.Request);
			Assert.Equal(new[] { "crown", "trunk", "ground" }, Shapes().Select(g => g.name));
			// A simple polygon of n vertices gives n-2 triangles of three indices each; the
			// trunk's 4 vertices, for example, give 6 indices.
			Assert.All(Shapes(), g => Assert.Equal(3 * (g.GetComponent<MeshFilter>().sharedMesh.vertices.Length - 2),
				g.GetComponent<MeshFilter>().sharedMesh.triangles.Length));
			Assert.False(Shown("loading"));
		} finally {
			HttpClient.DefaultProxy = proxy;
		}
	}

	[Fact]
	public void FillOutlineToggleAndHello()
	{
		Load(Tree);
		Run("over crown", "down 0", "up 0");
		Assert.All(Shapes(), g => Assert.False(g.renderer.enabled));
		// Outline mode draws one GL line per edge: 3 for the triangular crown and 4 each for the
		// trunk and the ground.
		Assert.Equal(3 + 4 + 4, GL.Lines.Count);
		Assert.Contains(GL.Lines, l => (l.a - new Vector3(0, 1.8f, 0)).magnitude < 1e-4f);
		// A second click brings back the fills and removes every line.
		Run("down 0", "up 0");
		Assert.All(Shapes(), g => Assert.True(g.renderer.enabled));
		Assert.Empty(GL.Lines);
		Run("send svgLoader hello hi", "frames 1");
		Assert.Contains(GUIHost.Drawn, d => d.text == "hi");
	}

	// M L H V Z in upper case (absolute) and lower case (relative) give the same outline; a move
	// after Z starts another shape from the closed one's start.
	[Fact]
	public void PathAbsoluteAndRelativeCommandsAgree()
	{
		Load("<svg><path id='abs' d='M 10 10 L 50 10 L 50 40 Z'/><path id='rel' d='m10,10 l40,0 l0,30 z'/>"
			+ "<path id='hv' d='M10 10 H50 V40 z'/><path id='two' d='M10 10 h40 v30 z m40 0 v30 h-40 z'/></svg>");
		Vector3[] abs = Shape("abs").GetComponent<MeshFilter>().sharedMesh.vertices;
		// SVG y grows downward, so y is negated, and (10,10) becomes (10,-10,0); Z closes the
		// outline without adding a repeated vertex.
		Assert.Equal(new[] { new Vector3(10, -10, 0), new Vector3(50, -10, 0), new Vector3(50, -40, 0) }, abs);
		// Take(3) covers rel, hv and the first shape of two.
		foreach (GameObject g in Shapes().Where(g => g.name != "abs").Take(3))
			Assert.Equal(abs, g.GetComponent<MeshFilter>().sharedMesh.vertices);
		// The later object named two is the second subpath: m40 0 after z counts from the closed
		// shape's start (10,10), so it begins at (50,10).
		GameObject second = Shapes().Where(g => g.name == "two").Last();
		Assert.Equal(new[] { new Vector3(50, -10, 0), new Vector3(50, -40, 0), new Vector3(10, -40, 0) },
			second.GetComponent<MeshFilter>().sharedMesh.vertices);
	}

	// The fill comes from the style, else the fill attribute, else the group's; "#f80" is "#FF8800";
	// none gives black.
	[Fact]
	public void FillFromStyleAttributeOrGroup()
	{
		Load("<svg><g fill='#00F'><rect id='a' x='0' y='0' width='9' height='9' fill='#f80' style='stroke:red'/>"
			+ "<rect id='b' x='20' y='0' width='9' height='9' fill='#f80' style='fill:#00FF00'/>"
			+ "<rect id='c' x='40' y='0' width='9' height='9'/></g><rect id='d' x='60' y='0' width='9' height='9'/></svg>");
		// Shape a's style sets only a stroke, so its fill falls back to its own fill attribute
		// rather than the group's.
		Assert.True(new Color(1, 136 / 255f, 0) == Shape("a").renderer.material.color);
		Assert.True(new Color(0, 1, 0) == Shape("b").renderer.material.color);
		Assert.True(new Color(0, 0, 1) == Shape("c").renderer.material.color);
		Assert.True(Color.black == Shape("d").renderer.material.color);
	}

	/// <summary>
	/// Half the 2D cross product: positive when a, b, c turn counter-clockwise; for example (0,0),
	/// (2,0), (2,2) gives 2.
	/// </summary>
	static float Area(Vector2 a, Vector2 b, Vector2 c) => ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;

	// Convex and concave, either winding: n-2 counter-clockwise triangles that cover the polygon's
	// area exactly; "reverse" turns them clockwise.
	[Fact]
	public void TriangulatorCoversConvexAndConcavePolygons()
	{
		Vector2[] square = { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(0, 2) };
		Vector2[] ell = { new Vector2(0, 0), new Vector2(3, 0), new Vector2(3, 1), new Vector2(1, 1), new Vector2(1, 3), new Vector2(0, 3) };
		// The L shape's area of 5 is a 3 by 1 bar plus a 1 by 2 upright.
		foreach ((Vector2[] poly, float area) in new[] { (square, 4f), (ell, 5f) })
			foreach (Vector2[] p in new[] { poly, poly.Reverse().ToArray() }) {
				// The empty mode string selects the default counter-clockwise order.
				int[] t = new Triangulator(p).Triangulate("");
				Assert.Equal(3 * (p.Length - 2), t.Length);
				float sum = 0;
				for (int i = 0; i < t.Length; i += 3) {
					float a = Area(p[t[i]], p[t[i + 1]], p[t[i + 2]]);
					Assert.True(a > 0, "triangle " + i / 3 + " turns clockwise");
					sum += a;
				}
				// The sum of the triangle areas must equal the polygon's area to four decimal
				// places.
				Assert.Equal(area, sum, 4);
				int[] r = new Triangulator(p).Triangulate("reverse");
				// Only the first triangle is checked for clockwise winding.
				Assert.True(Area(p[r[0]], p[r[1]], p[r[2]]) < 0);
			}
	}
}
