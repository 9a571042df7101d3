The statue stands in the yard under a coat of moss.
Weeds crowd its feet and leaves lie heaped beside it.
* [Take up the shears]
The blades are cold in your hand.
-> END
