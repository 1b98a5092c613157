/*
 * Builds ten stacked labels from one template and writes the first ten Debugger.Inspector entries
 * into them every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class InspectorView : MonoBehaviour {

	public GameObject _inspectorItem;

	UILabel[] _inspectorItems;
	
	// Use this for initialization
	void Start () {
		GameObject inspectorItem = _inspectorItem;
		
		_inspectorItems = new UILabel[10];

		
		for (int i = 0; i < _inspectorItems.Length; i++)
		{
			_inspectorItems[i] = inspectorItem.GetComponent<UILabel>();
			if (i < _inspectorItems.Length - 1)
			{
				// Each clone comes from the previous label, keeps its world position when
				// reparented, and then shifts down one label height. Label i therefore sits i
				// heights below the template.
				inspectorItem = Instantiate(inspectorItem, inspectorItem.transform.position, inspectorItem.transform.rotation) as GameObject;
				inspectorItem.transform.parent = _inspectorItem.transform.parent;
				inspectorItem.transform.localScale = _inspectorItem.transform.localScale;
				inspectorItem.transform.localPosition -= _inspectorItems[i].relativeSize.y * _inspectorItem.transform.localScale.y * Vector3.up;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		int i = 0;
		
		foreach(KeyValuePair<string,object> pair in Debugger.Inspector)
		{
			// Entries after the tenth are not shown. A label with no matching entry keeps whatever
			// text it last had.
			if (i >= _inspectorItems.Length)
				break;
			_inspectorItems[i].text = pair.Key+" : "+pair.Value.ToString();
			i++;
		}
	}
}
