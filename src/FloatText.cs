using UnityEngine;

/// <summary>
/// A number shown over a hit block that rises and removes itself after its lifetime.
/// </summary>
public class FloatText : MonoBehaviour
{
    [SerializeField] private TextMesh text;
    [SerializeField] private float riseSpeed;
    [SerializeField] private float lifetime;

    private void Start()
    {
        Destroy(gameObject, lifetime);
    }

    private void Update()
    {
        transform.position += Vector3.up * riseSpeed * Time.deltaTime;
    }

    public void SetText(string value)
    {
        text.text = value;
    }
}
