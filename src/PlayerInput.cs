/*
 * Polls the keyboard every frame and turns keys into Player movement and PlayerAttackController
 * attacks, both taken from the same GameObject in Start.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {
	private Player player;
    private PlayerAttackController playerattack;
	// Use this for initialization
	void Start () {
		player = GetComponent<Player>();
        playerattack = GetComponent<PlayerAttackController>();
	}
	
	// Update is called once per frame
	void Update () {
		HandleInput();
	}

	private void HandleInput()
    {
		//Move left
		if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)){
			player.MoveLeft();
		}
		//Move right
		else if(Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)){
		    player.MoveRight();
		}
		//Stop Move
		else if(Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow) ||
			Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow))
		{
			player.StopMove();
		}
        
        // This chain is independent of the horizontal one, so falling and moving can both happen
        // in one frame.
        if (Input.GetKeyDown(KeyCode.S))
        {
            player.FallDown();
        }else if (Input.GetKeyUp(KeyCode.S))
        {
            player.StopMove();
        }

        //Jump
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            player.Jump();
        }
        // Jump on press and JumpOff on release let the player act on how long the jump key is
        // held.
        if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.UpArrow))
        {
            player.JumpOff();
        }
        //Range Attack
        if (Input.GetKeyDown(KeyCode.F))
        {
            playerattack.RangeAttack();          
        }
        
        //Melee Attack
        if (Input.GetKeyDown(KeyCode.G))
        {
            playerattack.MeleeAttack();
        }

    
	}
}
