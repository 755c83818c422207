/*
 * Draws the debug manager's in-game overlay: a fixed control window and optional audio, gamepad,
 * save-history and console windows, whose contents come from the DebugMgr on the same object, plus
 * a frame-time graph. Update records one deltaTime sample per frame into a rolling list. OnGUI
 * lays out the windows and then draws the graph. The graph is shown as min/avg/max labels and, on
 * repaint events only, as GL line segments scaled between the current minimum and maximum. The
 * DebugMgr flags decide which windows appear and whether the graph is drawn or fills the screen.
 * Start must run first, because both OnGUI and Update read the DebugMgr reference it stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugMgr_internalGui : MonoBehaviour
{
    DebugMgr deb;

    Material lineMat;

    /// <summary>
    /// Oldest sample at the front, newest at the back; each value is one frame's Time.deltaTime in
    /// seconds.
    /// </summary>
    LinkedList<float> frametimes = new LinkedList<float>();
    /// <summary>
    /// Graph offset and size in pixels, measured from the bottom-left of the screen because the GL
    /// pass uses a y-up orthographic space.
    /// </summary>
    Vector2 fpGraphPos = new Vector2(10, 10);
    Vector2 fpGraphSize = new Vector2(300, 50);
    /// <summary>
    /// Frames slower than 1/60 s, about 16.7 ms, are drawn red.
    /// </summary>
    int fpFpsWarningThreshold = 60;


    // Use this for initialization
    void Start()
    {
        deb = GetComponent<DebugMgr>();
    }

    void OnGUI()
    {
        float windowWidth = 150;

        // Each window needs its own id for GUILayout; a height of 0 lets the layout grow the
        // window to fit its content.
        GUILayout.Window(1, new Rect(Screen.width - windowWidth, 0, windowWidth, 0), deb.InterfaceWindowFunc, "Debug manager");

        if (deb.showAudioDebug)
        {
            GUILayout.Window(2, new Rect(0, 0, 300, Screen.height), deb.AudioDebugWindowFunc, "Audio debugger");
        }
        if (deb.showJoystickDebug)
        {
            // Fills the strip between the 300-pixel left column and the debug manager window on
            // the right.
            GUILayout.Window(3, new Rect(300, 0, Screen.width - 300 - windowWidth, 100), deb.JoystickDebugWindowFunc, "Gamepad debugger");
        }
        if (deb.showSaveHistoryDebug)
        {
            GUILayout.Window(4, new Rect(300, Screen.height - 100, Screen.width - 300 - windowWidth, 100), deb.SaveHistoryWindowFunc, "Save history");
        }
        if (deb.showConsoleDebug)
        {
            GUILayout.Window(5, new Rect(0, 0, 300, Screen.height), deb.ConsoleWindowFunc, "Console");
        }

        DrawFrametimeGraph();
    }


    float MinFrametime
    {
        get
        {
            // An empty list yields 0 here and 1 from MaxFrametime, so the graph still gets a span
            // of 1.
            if (frametimes.Count == 0) {return 0;}
            float min = frametimes.First.Value;
            for (LinkedListNode<float> it = frametimes.First.Next; it != null; it = it.Next)
            {
                if (it.Value < min) {min = it.Value;}
            }
            return min;
        }
    }
    float MaxFrametime
    {
        get
        {
            if (frametimes.Count == 0) {return 1;}
            float max = frametimes.First.Value;
            for (LinkedListNode<float> it = frametimes.First.Next; it != null; it = it.Next)
            {
                if (it.Value > max) {max = it.Value;}
            }
            return max;
        }
    }
    float AverageFrametime
    {
        get
        { 
            int count = 0;
            float sum = 0;
            // Plain mean of every stored sample.
            for (LinkedListNode<float> it = frametimes.First; it != null; it = it.Next)
            {
                sum += it.Value;
                count++;
            }
            return sum / count;
        }
    }

    public void ResetFrametimeGraph()
    {
        frametimes.Clear();
    }
    void OnDisable()
    {
        ResetFrametimeGraph();
    }
    void Update()
    {
        // One sample per frame; once the list grows past the DebugMgr's sample count, the oldest
        // sample is dropped.
        frametimes.AddLast(Time.deltaTime);
        if (frametimes.Count > deb.FrametimeSamplesCount)
        {
            frametimes.RemoveFirst();
        }

        // N switches between the small corner graph and a full-screen one.
        if (Input.GetKeyDown(KeyCode.N))
        {
            deb.FrametimeFullscreen = !deb.FrametimeFullscreen;
        }
    }

    void DrawFrametimeGraph()
    {
        //
        // COORDINATE AND TEXT UTILIZATION
        //
        if (deb.DrawFrametimes)
        {
            // The labels sit in GUI space, where y grows downward, so the graph's top edge is
            // flipped and moved 20 pixels higher. Example: a 1080-pixel screen gives 1080 - (10 +
            // 50) - 20 = 1000, a label row just above the graph.
            Vector2 gPos = fpGraphPos + new Vector2(0, fpGraphSize.y);
            gPos.y = Screen.height - gPos.y - 20;

            if (deb.FrametimeFullscreen)
            {
                // In full-screen mode the labels take the row just below the top of the screen.
                gPos = new Vector2(0, 20);
            }

            float min = MinFrametime;
            float max = MaxFrametime;
            // Values are shown in milliseconds.
            GUI.Label(new Rect(gPos.x, gPos.y, 300, 20), "MIN: " + min * 1000);
            GUI.Label(new Rect(gPos.x + 100, gPos.y, 300, 20), "AVG: " + AverageFrametime * 1000);
            GUI.Label(new Rect(gPos.x + 200, gPos.y, 300, 20), "MAX: " + max * 1000);
        }
        

        // OnGUI runs for several events per frame; drawing the lines only on Repaint keeps them
        // from being issued more than once per frame.
        if (deb.DrawFrametimes && Event.current.type == EventType.Repaint)
        {
            //
            // INITIALIZATION
            //
            if (!lineMat)
            {
                // Created once and kept out of the scene and its saving; the built-in colored
                // shader lets GL.Color set each vertex's color.
                lineMat = new Material(Shader.Find("Hidden/Internal-Colored"));
                lineMat.hideFlags = HideFlags.HideAndDontSave;
                // Turn on alpha blending
                lineMat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                lineMat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                // Turn backface culling off
                lineMat.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
                // Turn off depth writes
                lineMat.SetInt("_ZWrite", 0);
            }

            //
            // PREPARATION
            //
            GL.PushMatrix();
            lineMat.SetPass(0);
            // LoadOrtho maps both axes to 0..1 with the origin at the bottom-left, which is why
            // every pixel value below is divided by the screen size.
            GL.LoadOrtho();

            GL.Begin(GL.LINES);

            float min = MinFrametime;
            float max = MaxFrametime;
            float diff = max - min;
            // Equal samples span nothing; a span of 1 lays them flat on the bottom.
            if (diff <= 0) diff = 1;
            // The threshold expressed as a frame time in seconds.
            float warningThreshold = (1f / fpFpsWarningThreshold);

            Vector2 gPos = fpGraphPos;
            Vector2 gSize = fpGraphSize;

            if (deb.FrametimeFullscreen)
            {
                gPos = Vector2.zero;
                gSize = new Vector2(Screen.width, Screen.height);
            }

            //
            // COLORED
            //
            int i = 1;
            if (frametimes.Count > 0)
            {
                // Starts from the second sample so each segment joins a sample to the one before
                // it; each end takes its own sample's color, so a segment crossing the threshold
                // blends between red and green.
                for (LinkedListNode<float> it = frametimes.First.Next; it != null; it = it.Next)
                {
                    // Normalized height, from 0 at the minimum to 1 at the maximum.
                    float lastPerc = (it.Previous.Value - min) / diff;
                    float perc = (it.Value - min) / diff;

                    GL.Color(it.Previous.Value > warningThreshold ? Color.red : Color.green);
                    GL.Vertex3(gPos.x / Screen.width + ((i - 1) / deb.FrametimeSamplesCount) * (gSize.x / Screen.width), gPos.y / Screen.height + lastPerc * (gSize.y / Screen.height), 0);
                    GL.Color(it.Value > warningThreshold ? Color.red : Color.green);
                    GL.Vertex3(gPos.x / Screen.width + (i / deb.FrametimeSamplesCount) * (gSize.x / Screen.width), gPos.y / Screen.height + perc * (gSize.y / Screen.height), 0);
                    i++;
                }
            }

            //
            // RESIDUALS
            //
            GL.Color(new Color(1, 1, 1, 1));
            // bottom
            GL.Vertex3(gPos.x / Screen.width, gPos.y / Screen.height, 0);
            GL.Vertex3(gPos.x / Screen.width + (gSize.x / Screen.width), gPos.y / Screen.height, 0);
            // left
            GL.Vertex3(gPos.x / Screen.width, gPos.y / Screen.height, 0);
            GL.Vertex3(gPos.x / Screen.width, gPos.y / Screen.height + (gSize.y / Screen.height), 0);
            // top
            GL.Vertex3(gPos.x / Screen.width, gPos.y / Screen.height + (gSize.y / Screen.height), 0);
            GL.Vertex3(gPos.x / Screen.width + (gSize.x / Screen.width), gPos.y / Screen.height + (gSize.y / Screen.height), 0);
            // right
            GL.Vertex3(gPos.x / Screen.width + (gSize.x / Screen.width), gPos.y / Screen.height, 0);
            GL.Vertex3(gPos.x / Screen.width + (gSize.x / Screen.width), gPos.y / Screen.height + (gSize.y / Screen.height), 0);

            //
            // RELATIVE RESIDUALS
            //
            GL.Color(Color.red);
            // Height of the threshold inside the min..max range, kept between the box bottom and
            // top. Example: min 10 ms, max 30 ms and threshold 16.7 ms give (16.7-10)/20 = 0.33 of
            // the height.
            float diffThreshold = (Mathf.Clamp01((warningThreshold - min) / diff)) * (gSize.y / Screen.height);
            // Red line at the threshold height; when every sample is slower than the threshold it
            // lies on the bottom edge, and when every sample is faster it lies on the top edge.
            GL.Vertex3(gPos.x / Screen.width, gPos.y / Screen.height + diffThreshold, 0);
            GL.Vertex3(gPos.x / Screen.width + (gSize.x / Screen.width), gPos.y / Screen.height + diffThreshold, 0);
            GL.Color(Color.green);
            // The green line marks half the threshold's height.
            diffThreshold /= 2;
            GL.Vertex3(gPos.x / Screen.width, gPos.y / Screen.height + diffThreshold, 0);
            GL.Vertex3(gPos.x / Screen.width + (gSize.x / Screen.width), gPos.y / Screen.height + diffThreshold, 0);

            //
            // ENDING
            //
            GL.End();
            // Restores the matrices that were pushed before LoadOrtho.
            GL.PopMatrix();
        }
        
    }

}
