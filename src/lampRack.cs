using System;
using UnityEngine;

/// <summary>
/// Rack surface that spawns a lamp where it is clicked; it is only visible and clickable while tool
/// 5 is active and the rack stands upright.
/// </summary>
[Serializable]
public class lampRack : MonoBehaviour {
	
	private drawStand dS;
	
	private GameObject lamp;
	
	private bool lampMode;
	
	private Camera mainCamera;
	
	private GameObject standContainer;
	
	private Vector3 tpp_pos;
	
	private Vector3 tpp_rot_angles;
	
	public void Main () {
	}
	
	public void menuSelect(int[] selection){
		lampMode=(selection[0]==5);
		if (lampMode){
			// The pose is read once in Start, so racks rotated or lowered after Start are judged
			// by their starting pose.
			if (Mathf.Round(tpp_rot_angles.x)==0 && tpp_pos.y>=0.11f){ // Если мы находимся в положении Stand (для авточека)
				renderer.enabled=true;
				collider.enabled=true;
				standContainer=GameObject.Find("standContainer");
			}	
		} else {
			renderer.enabled=false;
			collider.enabled=false;
		}
	}
	
	public void OnMouseDown() {
		RaycastHit hit=new RaycastHit();
		
		// The ray hits the nearest collider, which need not be this rack.
		if (Physics.Raycast(mainCamera.ScreenPointToRay (Input.mousePosition),out hit)) {
			Quaternion newRotation=new Quaternion();
			// Local x gives the side of the rack that was clicked, so the lamp faces away from
			// that side: yaw plus 90 on the positive side, minus 90 on the negative.
			Vector3 newPosition=this.transform.InverseTransformPoint(hit.point);
			// Проверяем с какой стороны был сделан клик
			if (newPosition.x>=0){
				// Сторона а
				newRotation=Quaternion.Euler(new Vector3(270,tpp_rot_angles.y+90,0));
			}
			if (newPosition.x<0){
				// Сторона b
				newRotation=Quaternion.Euler(new Vector3(270,tpp_rot_angles.y-90,0));
			}
			// Зануляем x координату
			newPosition.x=0;
			// Корректируем положение светильника при его обратном переходе к мировой - (0)- работает только для ротатора на 0 градусов->можно использовать фиксированные pitch и yaw для осей x и y
			Vector3 lampPosition=this.transform.TransformPoint(newPosition);
			
			// Создаем светильник
			GameObject clonedObject = (GameObject)Instantiate(lamp,lampPosition,newRotation);
			// standContainer is only found when lamp mode turns on, so a click before that throws
			// here.
			clonedObject.transform.parent=standContainer.transform;
			// Устанавливаем параметры для ghostmode чтобы можно было тут же продолжить перемещение и разместить
			manipulate manipulate_script=(manipulate)clonedObject.GetComponentInChildren(typeof(manipulate));
			// The new lamp starts as a ghost and is destroyed unless it is placed within the ghost
			// timeout.
			manipulate_script.init();
			manipulate_script.ghost();
		}	
	}
	
	public void Start () {
		dS=(drawStand)GameObject.Find("mainPlane").GetComponent(typeof(drawStand));
		lamp=dS.lamp;
		// Для работы в авточях (определяем позиции для проверки состояния)
		tpp_pos=this.transform.position;
		tpp_rot_angles=this.transform.rotation.eulerAngles;
		
		mainCamera=(Camera)FindObjectOfType(typeof(Camera));
	}
	
}
