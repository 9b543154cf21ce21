using Microsoft.Xna.Framework.Media;
using EasyStorage;
using EasyStorage.Compression;

namespace Badass
{
#if WINDOWS || XBOX
	static class Program
	{
		#region Entry Point


		static void Main(string[] args)
		{
			using (Badass game = new Badass())
			{
				game.Run();
			}



		}


		#endregion
	}
#endif
}
