/*
 * Turns the standard mode into a two-member-per-team tag match: on each team one member attacks
 * while the other only swaps, and every successful hit swaps the roles on the attacker's team.
 * CreateGame attaches a role indicator to each player and gives the attacking role to member 0 on
 * both teams.
 */
using UnityEngine;

public class PF_GameModeTagTeam : PF_GameModeStandard
{
   //prefab for Initial/Active Character Indicator
   public GameObject teamRoleIndicator;
   public PF_TagTeamIndicator[] teamRoleInstances;

   public override void CreateGame()
   {
      base.CreateGame();
      // Indexed by PlayerSlot in SetAttacker.
      teamRoleInstances = new PF_TagTeamIndicator[4];
      for (int i = 0; i < PF_GameplayManager.Players.Length; i++)
      {
         teamRoleInstances[i] = PF_GameplayManager.Players[i].AddEffect(teamRoleIndicator).GetComponent<PF_TagTeamIndicator>();
      }

      SetAttacker(0, 0);
      SetAttacker(1, 0);
   }

   public override bool CharacterHit(PF_Character target, PF_Character attacker)
   {
      bool hit = base.CharacterHit(target, attacker);

      if (hit)
      {
         SwitchRoles(attacker.TeamSlot);
      }
      return hit;
   }

   void SwitchRoles(int team)
   {
      // Any active index other than 0 is treated as 1, so roles toggle between members 0 and 1.
      int curIndex = PF_GameplayManager.GetActiveCharacterFromTeam(team).TeamMemberIndex == 0 ? 0 : 1;

      int newCurIndex = curIndex == 0 ? 1 : 0;
      SetAttacker(team, newCurIndex);
      PF_UI.SwitchNamesForTeam(team, newCurIndex);
   }

   void SetAttacker(int team, int index)
   {
      int otherIndex = index == 0 ? 1 : 0;
      PF_Character attacker = PF_GameplayManager.Teams[team].Characters[index];
      PF_Character defender = PF_GameplayManager.Teams[team].Characters[otherIndex];

      // Ends any swap in progress before the new attacker loses swap control.
      attacker.ForceCancelSwap();

      attacker.AttackEnabled = true;
      attacker.SwapEnabled = false;
      attacker.CancelSwapEnabled = false;
      teamRoleInstances[attacker.PlayerSlot].SetRole(0);

      defender.AttackEnabled = false;
      defender.SwapEnabled = true;
      defender.CancelSwapEnabled = true;
      teamRoleInstances[defender.PlayerSlot].SetRole(1);

      PF_GameplayManager.Teams[team].ActivePlayerIndex = index;
   }
}
