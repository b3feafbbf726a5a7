/*
 * An inspector panel for the selected node, mapping start, goal, view, unique and ghost settings
 * between UI controls and the node's data. SetNode loads a node's data into the controls, and
 * UpdateProperty writes the controls back and refreshes the node. The panel stays active for its
 * first few frames and then hides itself.
 */
using Game.Map.Editor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPropertyMenu : MonoBehaviour
{
	private const int _DISABLE_FRAME = 2;

	[SerializeField]
	private Toggle	m_startCheckBox;
	[SerializeField]
	private Toggle	m_goalCheckBox;
	[SerializeField]
	private UICheckBox	m_viewCheckBox;
    [SerializeField]
    private UICheckBox  m_uniqueCheckBox;
    [SerializeField]
    private UICheckBox  m_ghostCheckBox;

	private UINode	m_selectedNode;
	private int		m_frameCount;
	private bool	m_isInitialized;
	private bool	m_isUpdateDisabled;
    
	private void Start()
	{
	}

	#region Properties
		public void SetNode(UINode node)
	{
		// While this flag is set, UpdateProperty returns at once, so loading values into the
		// controls cannot write them back into any node.
		m_isUpdateDisabled = true;
		UpdateProperty();
		SetProperty(node.Data);
		// The node is stored only after its values are loaded, so UpdateProperty never writes to
		// it with controls still showing the previous node.
		m_selectedNode = node;
		m_isUpdateDisabled = false;
	}

	public void SetProperty(UINodeData data)
	{
		m_startCheckBox.isOn	= data.IsStart;
		m_goalCheckBox.isOn	= data.IsGoal;

		m_viewCheckBox.SetToggle(data.HasView);
		if(data.HasView)
		{
			m_viewCheckBox.SetInputField(data.ViewID);
		}

        m_uniqueCheckBox.SetToggle(data.HasUnique);
        if(data.HasUnique)
        {
            m_uniqueCheckBox.SetInputField(data.UniqueID);
        }

        m_ghostCheckBox.SetToggle(data.HasGhost);
        if(data.HasGhost)
        {
            m_ghostCheckBox.SetInputField(data.GhostID);
        }

	}
	
	public void UpdateProperty()
	{
		if(m_selectedNode == null || m_isUpdateDisabled)
		{
			return;
		}

		m_selectedNode.Data.IsStart				= m_startCheckBox.isOn;
		m_selectedNode.Data.IsGoal				= m_goalCheckBox.isOn;
		
		// -1 marks no view; likewise -1 clears the unique and ghost IDs when their boxes are off.
		m_selectedNode.Data.ViewID			= -1;
		if(m_viewCheckBox.IsOn)
		{
			m_selectedNode.Data.ViewID = m_viewCheckBox.Value;
		}

        m_selectedNode.Data.UniqueID    = -1;
        if(m_uniqueCheckBox.IsOn)
        {
            // Unique cells always get ID 0, whatever the field holds; the checker counts them and
            // does not compare their IDs.
            m_selectedNode.Data.UniqueID = 0;
        }
        
        m_selectedNode.Data.GhostID = -1;
        if(m_ghostCheckBox.IsOn)
        {
            m_selectedNode.Data.GhostID = m_ghostCheckBox.Value;
        }
		
		m_selectedNode.OnDataChange();
	}

	#endregion

	private void Update()
	{
		// Counts Update calls once; at _DISABLE_FRAME the panel deactivates, and m_isInitialized
		// stops it from happening again.
		if(m_isInitialized == false)
		{
			m_frameCount++;
			if(m_frameCount >= _DISABLE_FRAME)
			{
				m_isInitialized = true;
				gameObject.SetActive(false);
			}
		}
	}
	
}
