using UnityEngine;

/// <summary>
/// Record for one queued camera and the state saved before queuing.
/// </summary>
public class CameraQueueObj
{
	// 备份原来的
	public Transform m_BackCameraParent;
	// 存储的camera.
	public Transform m_gameObj;
	// pre Depth, camera里面导出储存为生命周期的camera.depth.
	public int m_PreDepth;
	// 层级数，用于保存是不是可以删除.
	public int m_Queue;
	// 是否是主摄像机
	public bool m_mainCamera;
}
