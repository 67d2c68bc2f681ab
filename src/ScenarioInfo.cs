/*
 * Component that holds a scenario and its order value, both set from outside.
 */
using UnityEngine;

public class ScenarioInfo : MonoBehaviour
{
    public ScenarioData scenario;
    public int order;

    public ScenarioInfo()
    {
    }
}
