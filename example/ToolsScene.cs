// Scene 2, the developers' tools: the OnGUI encryption and kerning tools, the thread handler and
// the challenge data check. Loaded by `call LoadingController.Load 2`.
using UnityEngine;
using static Example.Build;

namespace Example
{
	static class ToolsScene
	{
		public static void Create()
		{
			Add<StringEncryption>(Go("StringEncryption"));
			Add<FontKerningFixer>(Go("FontKerningFixer"));
			Add<ThreadHandler>(Go("ThreadHandler"));
			Add<ChallengeDataTest>(Go("ChallengeDataTest"));
		}
	}
}
