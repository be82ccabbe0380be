// ゲームは Console を差し替えるので、テストは並べずに 1 つずつ走らせる
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
