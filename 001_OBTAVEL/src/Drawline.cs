/*
 * Draws a freehand line in the static colour colorsirop while the static flag
 * GetColor.razreshitnalivat is set. Awake adds a LineRenderer and an empty point list. Each Update
 * measures the pointer's distance to blin2. A stroke starts only when a press lands within 0.6
 * units of blin2 and a 3D raycast hits an object with the name checked in Update. While the button
 * is held, the pointer's world position is added as a new vertex, and after two seconds of held
 * drawing the static ar flag is raised. The helpers at the end test the newest segment against
 * earlier ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class Drawline : MonoBehaviour
{
    LineRenderer line;
    bool isMousePressed;
    public List<Vector3> pointsList;
    Vector3 mousePos;
    public GameObject tar;
    public GameObject blin2;
    public Ray ray;

    public RaycastHit hit;
    public static bool ar;
    float timeris;
    float timedraw;
    public static Color32 colorsirop;
    float dist;
    Vector3 mousepos;
    Vector3 blinpos;
    // Struct created to handle line intersect
    struct myLine
    {
        public Vector3 StartPoint;
        public Vector3 EndPoint;
    };

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        line = gameObject.AddComponent<LineRenderer>();
        // The line gets its own material instance built from a shader looked up by name.
        line.material = new Material(Shader.Find("Particles/Alpha Blended Premultiply"));
        line.SetVertexCount(0);
        line.SetWidth(0.1f, 0.1f);
        line.useWorldSpace = true;
        isMousePressed = false;
        // initialise vector list
        pointsList = new List<Vector3>();
        // Order 50 draws the line above sprites with a lower order in the same sorting layer.
        line.sortingOrder = 50;
       
    }

    private void Start()
    {
        // Cleared at start; DragAndDropIngridient and dragtorting also set this flag, on their
        // third drop.
        ar = false;
    }

    void Update()
    {
        // blin2's point is forced to z = -10. The pointer converted with screen z 0 lies on the
        // camera's plane, so this is a flat x-y distance only when the camera sits at z = -10.
        blinpos = new Vector3(blin2.transform.position.x, blin2.transform.position.y, -10);
        mousepos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
        dist = Vector3.Distance(Camera.main.ScreenToWorldPoint(mousepos), blinpos);
        timedraw += Time.deltaTime;
        if (GetColor.razreshitnalivat)
        {
            line.SetColors(colorsirop, colorsirop);
            // Leaving the 0.6 radius ends the stroke. Coming back does not resume it until a new
            // press hits the object.
            if (dist >= 0.6)
            {
                isMousePressed = false;
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    // Physics.Raycast is a 3D cast, so it only reports objects with 3D colliders.
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.collider.gameObject.name == "блин2")
                        {
                            isMousePressed = true;
                            //initialise vertexcount =0 so that it resets every mouse drag
                            line.SetVertexCount(0);
                            // Clearing the points starts a new stroke and drops the previous line.
                            pointsList.Clear();
                            line.SetColors(colorsirop, colorsirop);
                        }
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    isMousePressed = false;
                }

                if (isMousePressed)
                {
                    // timeris is not reset here, so it adds up over all strokes. ar is raised once
                    // two seconds of held drawing have passed in total.
                    timeris += Time.deltaTime;
                    if (timeris >= 2)
                    {
                        ar = true;
                    }
                    mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // z is flattened to 0 so the duplicate check compares only x and y, and the
                    // line lies on one plane.
                    mousePos.z = 0;
                    // A pointer held still adds no vertex. The check scans the whole list, so
                    // returning to the exact position of any earlier point also adds nothing.
                    if (!pointsList.Contains(mousePos))
                    {
                        pointsList.Add(mousePos);
                        line.SetVertexCount(pointsList.Count);
                        line.SetPosition(pointsList.Count - 1, pointsList[pointsList.Count - 1]);
                        line.SetColors(colorsirop, colorsirop);
                    }
                }
            }
        }
    }

    // Check if lines intersect
    bool isLineCollide()
    {
        // check atleast 2 points are there
        if (pointsList.Count < 2)
        {
            return false;
        }
        // total lines created will be one array less than vertext count
        int totalLines = pointsList.Count - 1;

        // create array of myLine
        myLine[] lines = new myLine[totalLines];

        // Fill up all lines
        if (totalLines > 1)
        {
            // Filling is skipped for a single segment. That is harmless, because the comparison
            // loop below then runs zero times.
            for (int i = 0; i < totalLines; i++)
            {
                lines[i].StartPoint = pointsList[i];
                lines[i].EndPoint = pointsList[i + 1];
            }
        }
        // One by one check line intersection with new line
        for (int i = 0; i < totalLines - 1; i++)
        {
            // Line the connects last 2 points of vectors
            myLine newLine;
            // The newest segment joins the last two points. For example, with 4 points there are 3
            // segments and i runs over 0 and 1, so segments 0 and 1 are tested against segment 2,
            // which is never tested against itself.
            newLine.StartPoint = pointsList[pointsList.Count - 2];
            newLine.EndPoint = pointsList[pointsList.Count - 1];
            if (isLinesIntersect(lines[i], newLine))
            {
                return true;
            }
        }
        return false;
    }

    // Check if two points are the same
    bool checkPoints(Vector3 pointA, Vector3 pointB)
    {
        // Only x and y are compared; z is ignored.
        return ((pointA.x == pointB.x) && (pointA.y == pointB.y));
    }

    // Check of Line intersect
    bool isLinesIntersect(myLine L1, myLine L2)
    {
        // Segments that share an endpoint count as not intersecting, so neighbouring stroke
        // segments never report a hit. Otherwise only the bounding boxes are compared. For
        // example, (0,0)-(2,2) and (2,0)-(1.5,0.4) have overlapping boxes and report true, even
        // though both points of the second segment lie below the first.
        return !checkPoints(L1.StartPoint, L2.StartPoint) && !checkPoints(L1.StartPoint, L2.EndPoint)
               && !checkPoints(L1.EndPoint, L2.StartPoint) && !checkPoints(L1.EndPoint, L2.EndPoint)
               && Mathf.Max(L1.StartPoint.x, L1.EndPoint.x) >= Mathf.Min(L2.StartPoint.x, L2.EndPoint.x)
               && Mathf.Max(L2.StartPoint.x, L2.EndPoint.x) >= Mathf.Min(L1.StartPoint.x, L1.EndPoint.x)
               && Mathf.Max(L1.StartPoint.y, L1.EndPoint.y) >= Mathf.Min(L2.StartPoint.y, L2.EndPoint.y)
               && Mathf.Max(L2.StartPoint.y, L2.EndPoint.y) >= Mathf.Min(L1.StartPoint.y, L1.EndPoint.y);

    }
}
