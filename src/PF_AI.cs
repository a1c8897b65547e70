using Rewired;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Computer opponent driven by callbacks from PF_Character. Each time the character asks for input
/// it either waits out a random delay, plans a move, or acts once it is standing on the planned
/// cell.
/// </summary>
public class PF_AI : MonoBehaviour {
    #region VARIABLES and ACCESSORS

    private PF_Character character;

    // Private variables
    private PF_Cell destination = null;
    private List<PF_Cell> destinationPath = null;

    /// <summary>
    /// Each inner list holds the cells of one block group on this side. It is rebuilt whenever the
    /// playfield updates, and GetSwapMove only reads it.
    /// </summary>
    private List<List<PF_Cell>> currentCellGroups = new List<List<PF_Cell>>();
    private float currentBoardValue = -1;
    private float maxBoardValue = -1;
    /// <summary>
    /// Both arrays are indexed by (int)blockColor, so every colour value must be below 8 or the
    /// counting loops throw.
    /// </summary>
    private int[] blockCounts;
    private int[] blockGroupCounts;

    private Move currentMove;

    // delays and times
    public float maxDelay = 0.8f;
    public float minDelay = 0.1f;
    public float chanceForInstant = 0.3f;
    private float waitTimer = 0.0f;

    /// <summary>
    /// Tuning given by the game mode: the difficulty's settings, then the character's own if it has
    /// any. The delays come from the first entry and the scoring weights from the last.
    /// </summary>
    public PF_AISettings[] Settings;
    private float groupWeight = 1.0f;
    private float distanceWeight = 0.5f;

    // System variables
    private bool nextMoveQ = false;
    private bool init = false;

    /// <summary>
    /// A planned move. For ATTACK, cells[0] is the target. For SWAP, the cells are visited in order
    /// and one swap is made at each. Reset clears the list in place, so any other holder of the
    /// same list sees it emptied.
    /// </summary>
    public struct Move {
        public ActionState moveType;
        public List<PF_Cell> cells;
        public float value;

        public void Reset() {
            moveType = ActionState.NONE;
            if(cells != null) {
                cells.Clear();
            }
            value = -1f;
        }
    }
    // For Debug
    public enum ActionState : int {
        ATTACK = 0,
        SWAP = 1,
        WAIT = 2,
        HYPE = 3,
        NONE = 4
    }
    #endregion

    #region AI FUNCTIONS

    #region DEFAULT FUNCTIONS

    // Use this for initialization
    private void Start() {
        character = GetComponent<PF_Character>();
        character.MovementCompleteDelegate += MovementCompleteCallback;
        character.TakeHitDelegate += TakeHitCallback;
        // This uses plain assignment rather than +=, so it replaces any input handler already on
        // the character instead of adding to it.
        character.ReceiveInputDelegate = UpdateInput;
        character.MeterUpdateDelegate += MeterUpdateCallback;
        character.SwapCommandDelegate += SwapCommandAIOverride;
        character.SpawnDelegate += OnSpawn;

        // This subscribes to a static playfield and is never removed here, so the handler outlives
        // this component unless it is unsubscribed elsewhere.
        PF_GameplayManager.Playfield.PlayfieldUpdatedDelegate += PlayfieldUpdatedCallback;

        character.InputDirection = PF_Character.Direction.NONE;

        Initialize();
    }

    private void Initialize() {
        // Start and any later caller share this guard, so the arrays are created only once.
        if(init) { 
            return; 
        }
        
        blockCounts = new int[8];
        blockGroupCounts = new int[8];
        currentMove = new Move();        
        ApplySettings();

        init = true;
    }

    // Update is called once per frame
    private void Update() {
        if(waitTimer > 0.0f) {
            waitTimer -= Time.deltaTime;
        }

        // Planning waits until the delay from DelayForSeconds has run out. Because of that, an
        // instant response (delay 0) still happens on the next frame, not the current one.
        if(nextMoveQ) {
            if (waitTimer <= 0.0f) {
                CalculateNextMove();
            }
        }
    }

    private void UpdateInput() {
        if(PF_GameplayManager.State != PF_GameplayManager.GameState.PLAYING) { return; }
        // InputEnabled is also false while waitTimer is positive, so no input is produced during a
        // delay.
        if(!InputEnabled()) { return; }

        // if there's no destination, calculate new move
        if (!destination) {
            float waitTime = GetMoveDelayTime();
            nextMoveQ = true;
            DelayForSeconds(waitTime);
            return;
        }

        // if AI is at destination, take action
        if (destination == character.CurCell) {
            switch(currentMove.moveType) {
                case ActionState.ATTACK: {
                    // attack
                    character.AttackQ = true;
                    destination = null;
                    character.InputDirection = PF_Character.Direction.NONE;
                    break;
                }
                case ActionState.SWAP: {
                    // swap
                    character.Swap();
                    destination = null;
                    // The swap consumes the cell just reached. If another cell is queued, the AI
                    // walks there for the second swap; otherwise it asks for a new plan.
                    if(currentMove.cells.Count > 0) { 
                        currentMove.cells.RemoveAt(0);
                    }
                    if(currentMove.cells.Count > 0) {
                        MoveToCell(currentMove.cells[0]);
                    }
                    else {
                        nextMoveQ = true;
                    }
                    break;
                }
            }

            return;
        }        
        
        // The character is not at the destination and has no queued steps. A fresh path of 0 or 1
        // cells means it is adjacent and will arrive; a longer path or no path means it has
        // stalled, so it replans.
        if(destination != null && character.DirectionQ.Count == 0) {
            List<PF_Cell> path = PathToCell(character.CurCell, destination);
            if(path == null || path.Count > 1) {
                Debug.LogWarning("Direction Q is empty, path to destinatin is not!");                
                nextMoveQ = true;
                return;
            }                        
        }
    }

    private void UpdateDirectionQ() {
        // Direction values come from casting the neighbour relationship, so the two enums must
        // keep matching numeric values. The first step is measured from the current cell and each
        // later step from the cell before it.
        character.DirectionQ.Add((PF_Character.Direction)character.CurCell.GetNeighborRelationship(destinationPath[0]));

        // add the rest of the path to the input Q
        for (int i = 1; i < destinationPath.Count; i++) {
            character.DirectionQ.Add((PF_Character.Direction)destinationPath[i - 1].GetNeighborRelationship(destinationPath[i]));
        }

        // DirectionQ[0] is read before Count is checked. This only works because a caller has
        // already made sure destinationPath is not empty.
        if(character.DirectionQ[0] == PF_Character.Direction.NONE || character.DirectionQ.Count == 0) {
            Debug.LogError("AI had destination path that is not adjacent to AI");
            destination = null;
            destinationPath = null;
            nextMoveQ = true;
        }
    }

    private int DistanceToCell(PF_Cell cell) {
        // Manhattan distance, for example from (1,2) to (4,0) is 3+2=5. It uses the character's
        // position, not CurCell.
        return Mathf.Abs(cell.xCoord - character.PosX) + Mathf.Abs(cell.yCoord - character.PosY);
    }

    #endregion

    #region AI COMMANDS and MOVES

    /// <summary>
    /// An attack is preferred. A swap is planned only when no reachable attack cell exists. A WAIT
    /// result leaves nextMoveQ set, so planning is retried on the next frame.
    /// </summary>
    private void CalculateNextMove() {
        currentMove.Reset();
        waitTimer = 0.0f;

        currentMove = GetAttackMove();

        if(currentMove.moveType == ActionState.NONE) {
            currentMove = GetSwapMove();
        }

        if (currentMove.moveType != ActionState.NONE && currentMove.moveType != ActionState.WAIT) {
            // If the path is missing, nextMoveQ stays true and planning is tried again.
            if(MoveToCell(currentMove.cells[0])) {
                nextMoveQ = false;
            }
        }
    }

    private bool MoveToCell(PF_Cell cell) {
        destination = cell;
        destinationPath = PathToCell(character.CurCell, cell);

        // Old steps are cleared before the result is known, so a failed path also leaves the
        // character standing still.
        character.DirectionQ.Clear();

        if(destinationPath == null) {
            // We don't have a valid path to destination, find another move
            Debug.LogWarning("Destination Path is null, this is a problem");
            nextMoveQ = true;
            return false;
        }

        // Update the direction queue for character
        if (destinationPath.Count > 0) {
            UpdateDirectionQ();
            return true;
        }
        
        // An empty path: the character already stands on the destination.
        return true;
    }

    #endregion

    /// <summary>
    /// Breadth-first search over barrier-free cells on this side of the dividing line. It returns
    /// the nearest cell whose group meets minAttackSize, or null if none is reachable.
    /// </summary>
    private PF_Cell GetClosestAvailableAttackCell() {
        List<PF_Cell> rangeQ = new List<PF_Cell>();
        List<PF_Cell> visitedQ = new List<PF_Cell>();

        rangeQ.Add(character.CurCell);
        visitedQ.Add(character.CurCell);

        while(rangeQ.Count > 0) {
            if(rangeQ[0].IsBlockValid() && rangeQ[0].block.GroupSize >= character.minAttackSize) {
                return rangeQ[0];
            }

            PF_Cell tempCell = null;

            if (character.MySide == PF_Character.Side.LEFT) {
                // LEFT side
                // check left first
                tempCell = rangeQ[0].GetNeighbor(SquareNode.Adjacency.WEST);
                if (tempCell != null && tempCell.curBarrier == null && !visitedQ.Contains(tempCell)) {
                    visitedQ.Add(tempCell);
                    rangeQ.Add(tempCell);
                }

                // then right as long as it isn't off the screen
                if (rangeQ[0].xCoord < PF_GameplayManager.Playfield.LinePosition - 1) {
                    tempCell = rangeQ[0].GetNeighbor(SquareNode.Adjacency.EAST);
                    if(tempCell == null) {
                        Debug.Log("Temp cell is null! " + rangeQ[0].xCoord + ", " + rangeQ[0].yCoord);
                    }
                    if (tempCell.curBarrier == null && !visitedQ.Contains(tempCell)) {
                        visitedQ.Add(tempCell);
                        rangeQ.Add(tempCell);
                    }
                }
            }
            else {
                // RIGHT side
                // check right first
                tempCell = rangeQ[0].GetNeighbor(SquareNode.Adjacency.EAST);
                if (tempCell != null && tempCell.curBarrier == null && !visitedQ.Contains(tempCell)) {
                    visitedQ.Add(tempCell);
                    rangeQ.Add(tempCell);
                }

                // then left as long as it isn't off the screen
                if (rangeQ[0].xCoord > PF_GameplayManager.Playfield.LinePosition) {
                    tempCell = rangeQ[0].GetNeighbor(SquareNode.Adjacency.WEST);
                    if (tempCell.curBarrier == null && !visitedQ.Contains(tempCell)) {
                        visitedQ.Add(tempCell);
                        rangeQ.Add(tempCell);
                    }
                }
            }

            // Now the ones that BOTH can cross
            // south
            tempCell = rangeQ[0].GetNeighbor(SquareNode.Adjacency.SOUTH);
            if(tempCell != null && tempCell.curBarrier == null && !visitedQ.Contains(tempCell)) {
                visitedQ.Add(tempCell);
                rangeQ.Add(tempCell);
            }

            // north
            tempCell = rangeQ[0].GetNeighbor(SquareNode.Adjacency.NORTH);
            if (tempCell != null && tempCell.curBarrier == null && !visitedQ.Contains(tempCell)) {
                visitedQ.Add(tempCell);
                rangeQ.Add(tempCell);
            }

            rangeQ.RemoveAt(0);
        }
        return null;
    }
    #region CALLBACK FUNCTIONS

    private void MovementCompleteCallback() {
    }

    private void SwapCommandAIOverride() {
        character.SwapQ = true;
    }

    private void TakeHitCallback() {
        destination = null;
        destinationPath = null;

        currentMove.Reset();
        waitTimer = 0.0f;
    }

    private void MeterUpdateCallback() {
        if (character.SuperReady) {
            character.SuperQ = true;
        }
    }

    private void PlayfieldUpdatedCallback() {
        // The list is copied because the grouping loop below removes items from it, and it must
        // not remove them from the playfield's own list.
        List<PF_Cell> workingCellsQ = new List<PF_Cell>(PF_Playfield.GetCellsForSide(character.MySide));

        currentBoardValue = CalculateTotalBoardValue(workingCellsQ, 1.25f);
        maxBoardValue = CalculateMaximumValue(1.25f);

        // Build cell groups list for updated values
        currentCellGroups.Clear();

        for(int i = 0; i < blockGroupCounts.Length; i++) {
            blockGroupCounts[i] = 0;
        }

        while(workingCellsQ.Count > 0) {
            if(workingCellsQ[0].IsBlockValid()) {
                // add cells in the block to a list, then add that list to currentCellGroups
                List <PF_Block> blockGroup = workingCellsQ[0].block.GetBlockGroup();
                List<PF_Cell> cellGroup = new List<PF_Cell>();

                for(int i = 0; i < blockGroup.Count; i++) {
                    cellGroup.Add(blockGroup[i].cell);
                    // Every cell in the group is removed, so each group is counted once no matter
                    // which of its cells comes first.
                    workingCellsQ.Remove(blockGroup[i].cell);
                }

                blockGroupCounts[(int)(blockGroup[0].blockColor)]++;
                currentCellGroups.Add(cellGroup);

            }
            else {
                workingCellsQ.Remove(workingCellsQ[0]);
            }
        }

        // Interrupt the AI's destination if path is blocked
        if (destinationPath != null) {
            for (int i = 0; i < destinationPath.Count; i++) {
                if(destinationPath[i].barrierState == PF_Cell.BarrierState.BLOCKED) {
                    Debug.LogWarning("Path is blocked! Find a new move!");
                    nextMoveQ = true;
                    waitTimer = 0.0f;
                    break;
                }
            }
        }
    }
    #endregion

    #region PATH FUNCTIONS and FLOODS

    /// <summary>
    /// Greedy walk rather than a full search. It tries the vertical step toward the target first,
    /// then a sideways step if that is blocked, then the horizontal step. It returns null when it
    /// gets stuck. The returned path excludes start and includes end; if start equals end it
    /// returns an empty list.
    /// </summary>
    private List<PF_Cell> PathToCell(PF_Cell start, PF_Cell end) {
        if(end == null) {
            Debug.LogError("Path to Cell called with null destination.");
            return null;
        }

        List<PF_Cell> path = new List<PF_Cell>();
        PF_Cell focus = start;
        PF_Cell tempCell = null;
        List<PF_Cell> visitedQ = new List<PF_Cell>();
        
        // visitedQ holds every cell that was tried, so no cell is tried twice. Each pass either
        // moves to a new cell or returns, which means the loop always ends.
        while(focus != end) {
            // WARNING: The mixture of checks of y's and x's here is intentional. This is to ensure that state of which corners the character tends to turn around
            // does not try to re-run this function and cause an infinite loop. This is reasonable to assume now that the game's controls are simpler but as the game
            // gets more complicated adjustments to this and the priority of whether an enemy tries to move in the x or y coordinate first may have to be changed.

            #region DESTINATION IS ABOVE THE FOCUS
            if (end.yCoord > focus.yCoord) {
                tempCell = focus.GetNeighbor(SquareNode.Adjacency.NORTH);                
            }

            else if(end.yCoord < focus.yCoord) {
                tempCell = focus.GetNeighbor(SquareNode.Adjacency.SOUTH);                
            }

            // if the north or south cell is good try there first
            if(tempCell != null && !visitedQ.Contains(tempCell)) {
                visitedQ.Add(tempCell);
                if(tempCell.curBarrier == null) {
                    path.Add(tempCell);
                    focus = tempCell;
                    continue;
                }

                // north or south being blocked and on our half of the playfield
                switch(character.MySide) {                    
                    case PF_Character.Side.LEFT: {
                        // A sidestep is allowed only while the blocked cell is on our own half.
                        // Otherwise the function gives up.
                        if(tempCell.xCoord < PF_GameplayManager.Playfield.LinePosition) {
                            tempCell = focus.GetNeighbor(SquareNode.Adjacency.EAST);
                        }
                        else {
                            return null;
                        }
                        break;
                    }
                    default: {
                        if(tempCell.xCoord > PF_GameplayManager.Playfield.LinePosition + 1) {
                            tempCell = focus.GetNeighbor(SquareNode.Adjacency.WEST);
                        }
                        else {
                            return null;
                        }
                        break;
                    }
                }
            }

            // if either of the north or south cells were ok try there
            if(tempCell != null && !visitedQ.Contains(tempCell)) {
                visitedQ.Add(tempCell);
                if(tempCell.curBarrier == null) {
                    path.Add(tempCell);
                    focus = tempCell;
                    continue;
                }
            }
            #endregion

            #region DESTINATION IS RIGHT OF THE FOCUS
            if (end.xCoord > focus.xCoord) {
                tempCell = focus.GetNeighbor(SquareNode.Adjacency.EAST);
            }

            else if(end.xCoord < focus.xCoord) {
                tempCell = focus.GetNeighbor(SquareNode.Adjacency.WEST);
            }

            // if the east or west cell is good try there left over north or south
            if(tempCell != null && !visitedQ.Contains(tempCell)) {
                visitedQ.Add(tempCell);
                if(tempCell.curBarrier == null) {
                    path.Add(tempCell);
                    focus = tempCell;
                    continue;
                }
            }
            #endregion

            return null;
        }

        return path;
    }

    private float GetAttackValueOfCell(PF_Cell cell, float groupWeight = 1.0f, float distanceWeight = 0.5f) {
        List<PF_Cell> pathToCell = PathToCell(character.CurCell, cell);

        if (pathToCell == null) {
            return 0.0f;
        }
        if (!cell.IsBlockValid()) {
            return 0.0f;
        }
        if (cell.block.GroupSize < character.minAttackSize) {
            return 0.0f;
        }
        
        // Bigger groups score higher and longer walks score lower. For example, a group of 4 that
        // is 6 steps away scores 4*1 - 6*0.5 = 1.
        return cell.block.GroupSize * groupWeight - pathToCell.Count * distanceWeight;
    }

    #endregion

    #region VALUE CALCULATIONS

    private float CalculateTotalBoardValue(List<PF_Cell> cellsList, float valueExponent = 1.25f) {
        float retVal = 0.0f;
        List<PF_Cell> workingQ = new List<PF_Cell>(cellsList);

        while(workingQ.Count > 0) {
            if (workingQ[0].IsBlockValid() && workingQ[0].CurBarrier == null) {
                List<PF_Block> blockGroup = workingQ[0].block.GetBlockGroup();
                // A group of size n is worth n*e^(n-1). With e = 1.25, one group of 4 scores about
                // 7.8, while two groups of 2 score 2.5 each (5 in total), so the score rewards
                // merging groups.
                retVal += workingQ[0].block.GroupSize * Mathf.Pow(valueExponent, workingQ[0].block.GroupSize - 1);

                for (int i = 0; i < blockGroup.Count; i++) {
                    workingQ.Remove(blockGroup[i].cell);
                }
            }
            else {
                workingQ.RemoveAt(0);
            }
        }

        return retVal;
    }

    /// <summary>
    /// This is the best score possible if every block of each colour formed a single group, using
    /// the same formula as CalculateTotalBoardValue.
    /// </summary>
    private float CalculateMaximumValue(float valueExponent = 1.25f) {
        float retVal = 0f;
        List<PF_Cell> cellList;

        // empty current block counts:
        for(int i = 0; i < blockCounts.Length; i++) {
            blockCounts[i] = 0;
        }

        // Count the blocks there are in our playfield
        cellList = PF_Playfield.GetCellsForSide(character.MySide);
        for(int i = 0; i < cellList.Count; i++) {
            if(cellList[i].IsBlockValid() && cellList[i].CurBarrier == null) {
                blockCounts[(int)(cellList[i].block.blockColor)]++;
            }
        }

        // translate block counts to maximum value
        for(int i = 0; i < blockCounts.Length; i++) {
            retVal += blockCounts[i] * Mathf.Pow(valueExponent, blockCounts[i] - 1);
        }
        return retVal;
    }
    #endregion

    #region AI STATE FUNCTIONS
    private Move GetAttackMove() {
        Move attack = new Move();
        attack.moveType = ActionState.ATTACK;
        attack.cells = new List<PF_Cell>();
        // The list always holds exactly one entry, which may be null, so the Count check below
        // never fails on its own.
        attack.cells.Add(GetClosestAvailableAttackCell());

        if(attack.cells.Count == 0 || attack.cells[0] == null) {
            attack.moveType = ActionState.NONE;
            attack.value = -1f;
        }
        else {
            attack.value = GetAttackValueOfCell(attack.cells[0], groupWeight, distanceWeight);        
        }        

        return attack;
    }

    // For computer players all moves are swaps
    private Move GetSwapMove() {
        Move swap = new Move();
        swap.moveType = ActionState.SWAP;
        swap.cells = new List<PF_Cell>();
        // This pick the maximum cell group and moves to it, kind of boring but usef for testing
        
        List<PF_Cell> maxGroupOverall = new List<PF_Cell>();

        for (int i = 0; i < currentCellGroups.Count; i++) {
            if (currentCellGroups[i].Count > maxGroupOverall.Count) {
                // Only a colour that has at least two groups is chosen, since a swap can merge
                // them.
                if (blockGroupCounts[(int)currentCellGroups[i][0].block.blockColor] >= 2) {
                    maxGroupOverall = currentCellGroups[i];
                }
            }
        }

        if(maxGroupOverall.Count == 0) {
            swap.moveType = ActionState.WAIT;
            return swap;
        }

        // Find the smallest other block that is the same color and swap that with the one closest to this cell!
        List<PF_Cell> minGroupSameColor = maxGroupOverall;

        for(int i = 0; i < currentCellGroups.Count; i++) {
            if(currentCellGroups[i][0].block.blockColor == maxGroupOverall[0].block.blockColor &&
                currentCellGroups[i].Count <= minGroupSameColor.Count &&
                currentCellGroups[i][0] != maxGroupOverall[0]) {
                minGroupSameColor = currentCellGroups[i];
            }
        }

        swap.cells.Add(GetClosestCellFromGroup(minGroupSameColor));
        // The second cell is a neighbour of the largest group. Swapping a same-coloured block into
        // it is what grows that group.
        swap.cells.Add(GetClosestCellFromGroup(PF_Playfield.GetCellsAdjacentToGroup(maxGroupOverall)));
        return swap;
    }

    /// <summary>
    /// The colours are swapped for real on the live blocks and then swapped back. Anything that
    /// reads colours in between, or an exception here, would see the swapped board. The result is
    /// the score change relative to currentBoardValue.
    /// </summary>
    private float GetValueOfSwap(PF_Cell cellA, PF_Cell cellB) {
        // Simple function to check the swap value of a swap

        // if either cell is not valid return value indicating error
        if(!cellA.IsBlockValid() || cellA.curBarrier != null || !cellB.IsBlockValid() || cellB.curBarrier != null) {
            return -1.0f;
        }

        // Playfield cells for side
        List<PF_Cell> workingCellsQ = PF_Playfield.GetCellsForSide(character.MySide);
                
        // Swap the blocks junky style
        PF_Block.BlockColor tempColor = cellA.block.blockColor;
        cellA.block.blockColor = cellB.block.blockColor;
        cellB.block.blockColor = tempColor;

        // Check how you'd do with that

        float swapValue = CalculateTotalBoardValue(workingCellsQ);

        // Swap the blocks back junky style
        cellB.block.blockColor = cellA.block.blockColor;
        cellA.block.blockColor = tempColor;

        return swapValue - currentBoardValue;                             
    }

    private PF_Cell GetClosestCellFromGroup(List<PF_Cell> cellGroup) {
        PF_Cell result = null;
        // 100 acts as a cap on distance. A group with every cell 100 or more steps away returns
        // null.
        int shortestDistance = 100;

        for(int i = 0; i < cellGroup.Count; i++) {
            int distance = DistanceToCell(cellGroup[i]);
            if(distance < shortestDistance) {
                shortestDistance = distance;
                result = cellGroup[i];
            }
        }
        return result;
    }
    #endregion

    #region MISC HELPER FUNCTIONS AND CALLBACKS

    private void OnSpawn() {
        if(character == null) {
            character = GetComponent<PF_Character>();
        }

        nextMoveQ = false;
        if(character != null && character.enabled) { 
            // The groups and scores are rebuilt before planning so the first move after spawning
            // uses the current board.
            PlayfieldUpdatedCallback();
            nextMoveQ = true;
        }
        currentMove.Reset();
        destination = null;
    }

    /// <summary>
    /// waitChance is the chance of a delay, so the rest is the chance to answer at once. distanceH
    /// is a (negative) score per step, while the attack score subtracts its distance weight.
    /// </summary>
    private void ApplySettings() {
        minDelay = Settings[0].minDelay;
        maxDelay = Settings[0].maxDelay;
        chanceForInstant = 1f - Settings[0].waitChance;

        PF_AISettings weights = Settings[Settings.Length - 1];
        groupWeight = weights.groupSizeH;
        distanceWeight = -weights.distanceH;
    }

    private float GetMoveDelayTime() {
        // check to see if we have instant response
        if(Random.Range(0f, 1f) <= chanceForInstant) { 
            return 0.0f;
        }

        return Random.Range(minDelay, maxDelay);
    }

    private void DelayForSeconds(float seconds) {
        currentMove.Reset();
        currentMove.moveType = ActionState.WAIT;
        waitTimer = seconds;
    }
    
    private bool InputEnabled() {
        return character.enabled && waitTimer <= 0.0f;
    }
    #endregion

    #region DEBUG FUNCTIONS

    private void OnDrawGizmos() {
        if(destinationPath != null) {
            Gizmos.color = Color.green;
            for(int i = 0; i < destinationPath.Count; i++) {
                Gizmos.DrawWireCube(destinationPath[i].transform.position, Vector3.one);
            }
            Gizmos.color = Color.white;
        }

        if(destination != null) {
            Gizmos.DrawWireCube(destination.transform.position, Vector3.one);
        }
    }

    #endregion

    #endregion    
}
