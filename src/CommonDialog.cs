/*
 * Base for dialogs. Start calls the virtual Init, which builds a ButtonManager over the buttons
 * list that subclasses fill after calling base.Init. Each frame, CustomUpdate passes the mouse's
 * world position to that manager and closes the dialog on Escape. ShowDialog instantiates a prefab
 * under the main camera and stores the close callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonDialog: MonoBehaviour {

	public DialogEvent OnCloseEvent;
	protected ButtonManager buttonManager;

	protected List<SimpleButton> buttons=new List<SimpleButton>();
	protected bool dialogShowed=false;
	
	public delegate void DialogEvent();

	void Start()
	{
		Init();
	}

	void Update()
	{
		CustomUpdate();
	}

	public virtual void CustomUpdate()
	{
		Vector2 pos=Camera.main.ScreenToWorldPoint(Input.mousePosition);
		buttonManager.buttonsRectProcess(pos);
		
		if(Input.GetKeyDown(KeyCode.Escape))
			Close();
	}

	public virtual void Init()
	{
		buttonManager=new ButtonManager(buttons);
	}
	
	public void Close()
	{
		// While dialogShowed is true, Close does nothing, so no callback fires and the object
		// stays.
		if(dialogShowed)
			return;
		if(OnCloseEvent!=null)
			OnCloseEvent();
		Destroy(gameObject);
	}

	public static CommonDialog ShowDialog(CommonDialog dialogType,DialogEvent closeDialog)
	{
		CommonDialog dialog = Instantiate(dialogType);
		dialog.transform.parent = Camera.main.transform;
		// Centres the dialog on the camera's x and y but keeps the instance's own world z as its
		// local z.
		dialog.transform.localPosition = new Vector3(0, 0, dialog.transform.position.z);
		dialog.OnCloseEvent=closeDialog;
		return dialog;
	}

}
