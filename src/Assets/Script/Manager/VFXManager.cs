/*
 * Pools visual-effect objects by VFXName. A "ShowVfx" event or a direct CreateVFX call takes an
 * idle VFXController from the pool, or instantiates the prefab at index (int)name. It then
 * attaches the effect to a transform or places it at a world position, and starts it. Init must
 * run first, because it points the static VFXController.VFXCollect hook at CollectVFX, and that
 * hook is how finished effects return here. Returned effects are disabled and reparented under
 * this manager until reused. A name's queue is created on its first return, so an effect never
 * collected has no key in vfxPools.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特效管理器
/// 使用方法:
/// SendEvent("ShowVfx",
///            new vfxArgs
///             {
///                 transform = targetTrans,
///                 vfxName = VFXName.Name
///             }
///           );
/// </summary>
public class VFXManager : MonoBase
{
	/// <summary>
	/// Indexed by the integer value of VFXName, so the array order must follow the enum; a name
	/// with value 3 instantiates vfxPrefabs[3].
	/// </summary>
	public GameObject[] vfxPrefabs;

    public static VFXManager instance;

    private Dictionary<VFXName, Queue<VFXController>> vfxPools = new Dictionary<VFXName, Queue<VFXController>>();

    public override void Init()
    {
        instance = this;
        base.Init();

        VFXController.VFXCollect = CollectVFX;

        RegisterEvent("ShowVfx");
    }

    /// <summary>
    /// 应用程序的索引作为key放入队列中
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="name"></param>
    public void CreateVFX(Transform parent, VFXName name)
    {
        VFXController vfx = null;
        // A missing key and an empty queue both mean no idle instance, so a new one is built and
        // tagged with its name so CollectVFX can later file it under the right queue.
        if (!vfxPools.ContainsKey(name) || vfxPools[name].Count <= 0)
		{
			vfx = Instantiate(vfxPrefabs[(int)name]).GetComponent<VFXController>();
			vfx.Init();
			vfx.vFXName = name;
		}
		else
		{
            vfx = vfxPools[name].Dequeue();
            vfx.gameObject.SetActive(true);
        }
        //传参数进行赋值
        vfx.transform.SetParent(parent);
        // Resetting local position and scale clears any offset left from pooling or instantiation,
        // so the effect sits exactly on its new parent.
        vfx.transform.localPosition = Vector3.zero;
        vfx.transform.localScale = Vector3.one;

        vfx.ShowVFX();
    }

    public void CreateVFX(Vector3 pos, VFXName name)
    {
        VFXController vfx = null;
        if (!vfxPools.ContainsKey(name) || vfxPools[name].Count <= 0)
        {
            vfx = Instantiate(vfxPrefabs[(int)name]).GetComponent<VFXController>();
            vfx.Init();
            vfx.vFXName = name;
        }
        else
        {
            vfx = vfxPools[name].Dequeue();
            vfx.gameObject.SetActive(true);
        }
        //传参数进行赋值
        vfx.transform.position = pos;
        vfx.transform.localScale = Vector3.one;

        vfx.ShowVFX();
    }
	
    public void CollectVFX(VFXController vfx)
    {
        if (vfxPools.ContainsKey(vfx.vFXName))
        {
            Queue<VFXController> controllers = vfxPools[vfx.vFXName];
            controllers.Enqueue(vfx);
        }
        else
        {
            Queue<VFXController> controllers = new Queue<VFXController>();
            controllers.Enqueue(vfx);
            vfxPools.Add(vfx.vFXName, controllers);
        }

        // Reparenting under the manager keeps the idle effect from being destroyed along with the
        // object it was attached to.
        vfx.gameObject.SetActive(false);
        vfx.transform.SetParent(transform);
    }

    public override void Execute(string eventcode, object args)
    {
        switch (eventcode)
        {
            case "ShowVfx":
                vfxArgs vc = (vfxArgs)args;
                // Unity's bool test on a Transform is false for null or destroyed objects, so such
                // a target falls back to the position overload, and the cast then needs pos to
                // hold a Vector3.
                if (vc.transform)
                {
					CreateVFX(vc.transform, vc.vfxName);
				}
				else
				{
                    CreateVFX((Vector3)vc.pos, vc.vfxName);
                }
                
                break;
        }
    }

    protected override void OnDestroy()
    {
        // Clears the static reference so code reading instance after destruction sees null rather
        // than a destroyed object.
        instance = null;
        base.OnDestroy();
    }
}

public class VFXManagerInBattle : VFXManager
{

}
